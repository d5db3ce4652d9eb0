/*
 * Holds the avatar catalogue from injected settings and the avatar currently chosen. It also keeps
 * the id given to Init, so AvatarChanged can tell whether the choice moved away from it. Sprite
 * lookups go by id through settings.avatarOptions. The current user's sprite uses the avatarId
 * saved in LoginManager's active user data rather than curAvatar.
 */
using System;
using UnityEngine;
using Zenject;
using Newtonsoft.Json;
using Template.Helpers;

namespace Template.Nordemex
{
    public class AvatarManager
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public AvatarOptions avatarOptions  = new AvatarOptions();
        }

        #region Variables

        public Settings settings = new Settings();

        public AvatarOptions.Avatar curAvatar;
        /// <summary>
        /// Separate from settings.avatarOptions: AvatarPanel.LoadAvatarOptions assigns it, and here
        /// only AvatarOptionsEqual reads it.
        /// </summary>
        [HideInInspector] public AvatarOptions avatarOptions;

        private int startingAvatarId;

        private LoginManager loginManager;

        #endregion

        #region Construction

        [Inject]
        public void Construct(Settings settings, LoginManager loginManager)
        {
            this.settings = settings;
            this.loginManager = loginManager;
        }

        public void Init(AvatarOptions.Avatar avatar)
        {
            startingAvatarId = avatar.id;
        }
        #endregion

        #region Avatar Options

        public void UpdateCurrentAvatar(AvatarOptions.Avatar avatar)
        {
            // A null avatar is ignored, so the previous choice is kept.
            if (avatar != null)
                this.curAvatar = avatar;
        }

        public Sprite ReturnCurrentAvatarSprite()
        {
            return ReturnAvatarSprite(loginManager.activeUserData.userSaveJson.avatarId);
        }

        public Sprite ReturnAvatarSprite(int avatarId)
        {
            // Returns null when no avatar in the catalogue has this id, otherwise that avatar's
            // sprite.
            return settings.avatarOptions.ReturnAvatarById(avatarId)!=null? settings.avatarOptions.ReturnAvatarById(avatarId).sprite : null;
        }

        public bool AvatarOptionsEqual(AvatarOptions avatarOptions)
        {
            return Tools.IsEqualWith(this.avatarOptions, avatarOptions);
        }

        public bool AvatarChanged()
        {
            // Example: after Init with an avatar of id 3, setting curAvatar to id 5 gives true,
            // and setting it back to id 3 gives false.
            return curAvatar.id != startingAvatarId;
        }
        #endregion
    }
}
