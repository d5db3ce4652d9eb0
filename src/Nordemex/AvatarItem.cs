/*
 * One selectable avatar tile, built by its Zenject factory and filled by AvatarPanel. It keeps the
 * avatar data in settings and shows its sprite. A click goes to the injected AvatarPanel, which
 * decides selection and calls SelectItem on every tile to toggle each highlight.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Template.Helpers;

namespace Template.Nordemex
{
    public class AvatarItem : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public AvatarOptions.Avatar avatar;

            public Settings() {}

            public Settings(AvatarOptions.Avatar avatar)
            {
                // Only this constructor copies; UpdateAvatarItem stores the passed avatar
                // reference directly.
                this.avatar = Tools.CloneJson(avatar);  // for to avoid reference cloning
            }
        }
        public class Factory : PlaceholderFactory<AvatarItem> {}

        public Image avatarImage;
        public Image selectImage;
        public Button button;

        public bool isSelected;

        public Settings settings = new Settings();

        private AvatarPanel avatarPanel;

        #region Construction, Setup, Injection
        [Inject]
        public void Construct(AvatarPanel avatarPanel)
        {
            this.avatarPanel = avatarPanel;
        }
        public void UpdateAvatarItem(AvatarOptions.Avatar avatar)
        {
            // Stored as a reference, so later changes to that avatar object are seen through this
            // item.
            settings.avatar = avatar;
            UpdateImage(settings.avatar.sprite);
        }
        public  void UpdateImage(Sprite sprite)
        {
            if (avatarImage != null)
            {
                // The image object is activated before the sprite is set, so a placeholder hidden
                // in the prefab becomes visible.
                avatarImage.gameObject.SetActive(true);
                Tools.UpdateSprite(avatarImage, sprite);
            }
        }
        #endregion Construction, Setup, Injection

        public void ButtonClicked()
        {
            // Selection is decided by the panel, so it can clear the highlight on the other tiles
            // of the page.
            avatarPanel.AvatarClicked(this);
        }

        public void SelectItem(bool enable)
        {
            isSelected = enable;
            selectImage.gameObject.SetActive(enable);
        }
    }
}
