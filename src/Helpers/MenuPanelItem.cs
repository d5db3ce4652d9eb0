/*
 * Shows one piece of menu content, a text and a sprite. It uses whatever TextMeshPro, Image and
 * SpriteRenderer components it finds on itself or its children when Zenject calls Construct. Init
 * stores a Settings entry and copies its text and sprite onto those components, while UpdateText
 * changes only the displayed text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    public class MenuPanelItem : MonoBehaviour
    {
        [System.Serializable]
        public class Settings : Info
        {
            [TextArea] public string text;

            public Sprite sprite;

            /// <summary>
            /// Declaring the two-argument constructor removes the implicit parameterless one in C#,
            /// so this keeps it available.
            /// </summary>
            public Settings() { }

            public Settings(string text, Sprite sprite)
            {
                this.text = text;
                this.sprite = sprite;
            }
        }

        public string description;

        /// <summary>
        /// Must be set through Init before UpdateContent runs, which reads it directly.
        /// </summary>
        [HideInInspector] public Settings settings;

        private TextMeshProUGUI textMesh;
        private Image image;
        private SpriteRenderer spriteRenderer;

        [Inject]
        public void Construct()
        {
            CheckReferences();
        }

        public void Init(Settings settings)
        {
            this.settings = settings;

            UpdateContent();
        }

        public void UpdateContent()
        {
            UpdateTextMesh(textMesh, settings.text);

            UpdateSprite(settings.sprite);
        }

        /// <summary>
        /// Turning the object off and back on makes its OnEnable handlers run again after the new
        /// text is in place. settings.text is not changed.
        /// </summary>
        public void UpdateText(string txt, bool typeWriterEffect)
        {
            if (typeWriterEffect)
            {
                gameObject.SetActive(false);
            }

            UpdateTextMesh(textMesh, txt);

            if (typeWriterEffect)
            {
                gameObject.SetActive(true);
            }
        }

        public void UpdateSprite(Sprite sprite)
        {
            UpdateImage(sprite);
        }

        private void UpdateTextMesh(TextMeshProUGUI textMesh, string txt)
        {
            if (textMesh == null)
            {
                return;
            }

            textMesh.text = txt;
        }

        /// <summary>
        /// Writes the sprite to both the Image and the SpriteRenderer when both exist; a null
        /// sprite leaves both as they were.
        /// </summary>
        private void UpdateImage(Sprite sprite)
        {
            if (sprite == null)
            {
                return;
            }

            if (image != null)
            {
                image.sprite = sprite;
            }

            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = sprite;
            }
        }

        /// <summary>
        /// These lookups skip inactive children and also match components on this object itself.
        /// </summary>
        private void CheckReferences()
        {
            if (textMesh == null)
            {
                textMesh = GetComponentInChildren<TextMeshProUGUI>();
            }

            if (image == null)
            {
                image = GetComponentInChildren<Image>();
            }

            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            }
        }
    }
}
