/*
 * Drives one menu screen. Zenject calls Construct, which stores the MenuManager and, when they are
 * not set in the inspector, collects the child items and the dialog. MenuManager then calls Init
 * with the panel's MenuSet, which sets the background and gives each item its matching settings
 * before showing the panel. Closing hides the object and reports back to MenuManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    public class MenuPanel : MonoBehaviour
    {
        [System.Serializable]
        public class MenuSet : Info
        {
            public Sprite background;

            public string menuDialog;

            public AudioClip buttonSound;

            public List<MenuPanelItem.Settings> menuItemSettings = new List<MenuPanelItem.Settings>();

            public MenuPanelItem.Settings ReturnMenuItemSettings(string description)
            {
                return menuItemSettings.FirstOrDefault(set => set.description == description);
            }
        }

        public string description;

        public Image background;

        public List<MenuPanelItem> menuPanelItems = new List<MenuPanelItem>();

        public MenuDialog menuDialog;

        private MenuManager menuManager;
        /// <summary>
        /// Last non-null set passed to Init; a null set keeps the previous one.
        /// </summary>
        private MenuSet menuSet;

        [Inject]
        public void Construct(MenuManager menuManager)
        {
            this.menuManager = menuManager;

            CheckReferences();
        }

        /// <summary>
        /// With a null set the background and the items keep what they had, but the panel is still
        /// shown.
        /// </summary>
        public void Init(MenuSet set)
        {
            if (set != null)
            {
                menuSet = set;

                UpdateParts();
            }

            gameObject.SetActive(true);
        }

        public void UpdateMenuItem(string description, string txt, bool typeWriterEffect)
        {
            MenuPanelItem item = ReturnMenuItem(description);

            if (item != null)
            {
                item.UpdateText(txt, typeWriterEffect);
            }
        }

        /// <summary>
        /// Returns the text from the item's stored settings, not the text UpdateMenuItem last
        /// wrote, because MenuPanelItem.UpdateText leaves settings unchanged.
        /// </summary>
        public string ReturnMenuItemText(string description)
        {
            MenuPanelItem item = ReturnMenuItem(description);

            return item != null ? item.settings.text : null;
        }

        private MenuPanelItem ReturnMenuItem(string description)
        {
            return menuPanelItems.FirstOrDefault(item => item.description == description);
        }

        private void UpdateParts()
        {
            UpdateImage(background, menuSet.background);

            UpdateTexts();
        }

        /// <summary>
        /// Items with no matching entry in the set keep their previous content.
        /// </summary>
        private void UpdateTexts()
        {
            foreach (var item in menuPanelItems)
            {
                MenuPanelItem.Settings settings = menuSet.ReturnMenuItemSettings(item.description);

                if (settings != null)
                {
                    item.Init(settings);
                }
            }
        }

        /// <summary>
        /// A null sprite keeps the image's current sprite.
        /// </summary>
        private void UpdateImage(Image image, Sprite sprite)
        {
            if (image != null && sprite != null)
            {
                image.sprite = sprite;
            }
        }

        public void InitDialog(MenuDialog.Settings menuDialogSettings)
        {
            if (menuDialog != null)
            {
                menuDialog.Init(this, menuDialogSettings);
            }
        }

        /// <summary>
        /// Deactivates first, then notifies MenuManager; menuManager is set only by Construct.
        /// </summary>
        public void ClosePanel()
        {
            gameObject.SetActive(false);

            menuManager.PanelClosed(this);
        }

        public void PlaySound(AudioClip audioClip)
        {
            menuManager.PlaySound(audioClip);
        }

        /// <summary>
        /// Inactive children are included, so items and dialogs hidden at start are still found.
        /// </summary>
        private void CheckReferences()
        {
            // check if MenuPanelItems is populated
            if (!menuPanelItems.Any())
            {
                menuPanelItems = GetComponentsInChildren<MenuPanelItem>(true).ToList();
            }

            if (menuDialog == null)
            {
                menuDialog = GetComponentInChildren<MenuDialog>(true);
            }
        }
    }
}
