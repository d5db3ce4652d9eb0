/*
 * A paged avatar picker. CreateAvatars sorts the manager's catalogue by order, computes the page
 * count and builds page 0 through the item factory. The previous and next buttons rebuild the
 * items for the new page. A tile click reaches AvatarClicked through AvatarItem.ButtonClicked; it
 * stores selectedAvatar and moves the highlight. Because new tiles are highlighted by comparing
 * ids with selectedAvatar, the selection survives page changes. OK can hide the panel and then
 * runs the NextAction given to SetNextAction; Cancel only hides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Template.Helpers;

namespace Template.Nordemex
{
    public class AvatarPanel : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public GameObject avatarItemPrefab;
            public int itemsPerPage;
            public string pageTextSeparator;
            public string clickSfx;
        }

        #region Game Objects

        public Transform itemParent;

        public ClearChildren clearChildren;

        public Button okButton;
        public Button cancelButton;

        public TextMeshProUGUI pageTxt;

        #endregion

        #region Variables
        public int activePageIndex;
        public int totalPages;

        public List<AvatarItem> avatarItems = new List<AvatarItem>();
        /// <summary>
        /// Starts as an empty avatar, so id comparisons have an object to read before
        /// InitAvatarList runs.
        /// </summary>
        [HideInInspector] public AvatarOptions.Avatar selectedAvatar = new AvatarOptions.Avatar();

        public Settings settings = new Settings();

        private AvatarItem selectedAvatarItem;
        private List<AvatarOptions.Avatar> avatarList;
        private NextAction nextAction;
        /// <summary>
        /// Defaults to false until SetNextAction is called, in which case OK leaves the panel open.
        /// </summary>
        private bool okButtonClosesPanel;

        private AvatarManager avatarManager;
        private AudioManager audioManager;
        private AvatarItem.Factory avatarItemFactory;

        #endregion

        #region Construction, Setup, Injection

        [Inject]
        public void Construct(Settings settings, AvatarManager avatarManager, AudioManager audioManager, AvatarItem.Factory avatarItemFactory)
        {
            this.settings = settings;
            this.avatarManager = avatarManager;
            this.audioManager = audioManager;
            this.avatarItemFactory = avatarItemFactory;
        }

        public void LoadAvatarOptions(AvatarOptions avatarOptions)
        {
            avatarManager.avatarOptions = avatarOptions;
        }

        public void SetNextAction(NextAction nextAction, bool okButtonClosesPanel = true)
        {
            this.nextAction = nextAction;
            this.okButtonClosesPanel = okButtonClosesPanel;
        }


        public void CreateAvatars()
        {
            InitAvatarList(avatarManager.settings.avatarOptions.avatars, avatarManager.curAvatar);
            CreatePageItems(0);
        }

        public void InitAvatarList(List<AvatarOptions.Avatar> avatarList, AvatarOptions.Avatar selectedAvatar)
        {
            // Sorting builds a new list, so the catalogue's own order is untouched.
            this.avatarList = avatarList.OrderBy(item => item.order).ToList();

            // Falls back to the previous selection and then to a new empty avatar, so
            // selectedAvatar is never null after this.
            this.selectedAvatar = selectedAvatar ?? this.selectedAvatar ?? new AvatarOptions.Avatar();

            // An itemsPerPage of 0 leaves totalPages unchanged, which avoids dividing by zero.
            // Example: 10 avatars at 4 per page gives 2 + 1 = 3 pages.
            if (settings.itemsPerPage != 0)
                totalPages = (avatarList.Count / settings.itemsPerPage) + (avatarList.Count % settings.itemsPerPage > 0 ? 1 : 0);

            // Shows activePageIndex as it stands, while CreatePageItems shows a one-based number;
            // CreateAvatars calls CreatePageItems right after, which rewrites the text.
            UpdatePageText(activePageIndex);
        }

        private void UpdatePageText(int activePage)
        { 
            Tools.UpdateText(pageTxt, activePage + settings.pageTextSeparator + totalPages);
        }

        public void CreatePageItems(int pageIndex)
        {
            // Only the upper bound is checked. With totalPages 0, even index 0 is rejected, so an
            // empty catalogue builds no tiles.
            if (pageIndex > totalPages - 1)
            {
                Debug.LogWarning("Invalid avatar panel page index: " + pageIndex);
                return;
            }
            // clear
            ClearPanel();

            // page index
            activePageIndex = pageIndex;
            // The displayed page is one-based: index 0 with 3 pages shows "1" + separator + "3".
            UpdatePageText(activePageIndex + 1);

            // start items index, items count
            int firstItem = pageIndex * settings.itemsPerPage;
            // The last page may be short. Example: 10 avatars at 4 per page, page 2 gives
            // firstItem 8 and min(4, 10 - 8) = 2 tiles.
            int numCellsInRow = Mathf.Min(settings.itemsPerPage, avatarList.Count - (firstItem));

            // create
            for (int i = 0; i < numCellsInRow; i++)
            {
                CreateAvatarItem(avatarList[firstItem + i]);
            }
        }

        public void ClearPanel()
        {
            // The list is cleared along with the child objects, so the selection loop never walks
            // tiles from the previous page.
            clearChildren.Clear();
            avatarItems.Clear();
        }

        public void CreateAvatarItem(AvatarOptions.Avatar avatar)
        {
            // The factory creates an injected instance, which gives the tile its AvatarPanel
            // reference. Passing false to SetParent keeps the prefab's local layout values under
            // itemParent.
            AvatarItem avatarItem = avatarItemFactory.Create();
            avatarItem.transform.SetParent(itemParent, false);

            avatarItem.UpdateAvatarItem(avatar);

            // selected ?
            avatarItem.SelectItem(avatar.id == selectedAvatar.id);

            // add to list
            avatarItems.Add(avatarItem);
        }
        #endregion Controler

        public void AvatarClicked(AvatarItem clickedItem)
        {
            if (settings.debugOn) Debug.Log("AvatarItem clicked: " + clickedItem.settings.avatar.name);
            audioManager.PlayEffectClip(0, settings.clickSfx);
            SelectAvatarItem(clickedItem);

        }

        public void SelectAvatarItem(AvatarItem clickedItem)
        {
            // if selected, dont select again
            if (selectedAvatar != null && clickedItem.settings.avatar.id == selectedAvatar.id)
            {
                // Clicking the avatar already selected changes nothing, including the highlights.
                return;
            }

            // set selected as playable
            selectedAvatarItem = clickedItem;
            // Holds the tile's avatar data by reference; this is what OK's NextAction can read as
            // the panel's result.
            selectedAvatar = clickedItem.settings.avatar;


            // select graphics only
            foreach (AvatarItem avatarItem in avatarItems)
            {
                // Unity's overloaded null check also skips tiles whose GameObjects were destroyed.
                if (avatarItem != null)
                    avatarItem.SelectItem(avatarItem == clickedItem);
            }
        }


        public void PrevPageButtonClicked()
        {
            audioManager.PlayEffectClip(0, settings.clickSfx);
            // page clicked - no previous page
            if (activePageIndex <= 0)
            {
                if (settings.debugOn) Debug.Log("Active Page index: " + activePageIndex + ", no previous page");
                return;
            }

            // The decrement is stored in activePageIndex before the call, and CreatePageItems
            // assigns the same value again.
            CreatePageItems(activePageIndex -= 1);
        }

        public void NextPageButtonClicked()
        {
            audioManager.PlayEffectClip(0, settings.clickSfx);
            // page clicked - no next page
            if (activePageIndex + 1 >= totalPages)
            {
                if (settings.debugOn) Debug.Log("Active Page index: " + activePageIndex  + ", no next page");

                return;
            }

            // Example: with 3 pages, index 2 is the last, and the guard above stops there.
            CreatePageItems(activePageIndex += 1);
        }

        public void OkButtonClicked()
        {
            audioManager.PlayEffectClip(0, settings.clickSfx);
            // When closing is enabled, the panel is hidden before the action runs.
            if (okButtonClosesPanel)
                ShowPanel(false);

            // Runs whether or not the panel was closed.
            if (nextAction != null)
                nextAction.InvokeAction();
        }

        public void CancelButtonClicked()
        {
            audioManager.PlayEffectClip(0,settings.clickSfx);
            // Cancel hides without running nextAction; selectedAvatar keeps whatever was last
            // clicked.
            ShowPanel(false);
        }

        public void ShowPanel(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
