/*
 * Keeps a list of menu panels, opens and closes them by description or by reference, and tracks
 * which one is current. Zenject calls Construct, which fills the panel list from child objects
 * when it is empty and then runs Init, so the list is ready before the first panel auto-opens.
 * Opening a panel looks up its MenuSet in Settings and passes it to the panel. When the set names
 * a dialog that has steps, that dialog starts too. Panels report back through PanelClosed, which
 * clears the current panel and hides the blocker.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    public class MenuManager : MonoBehaviour
    {
        /// <summary>
        /// Configuration injected into Construct. Both lookups return the first entry whose
        /// description matches exactly, or null when none does, so a duplicate description hides
        /// the later entries.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public bool autoOpenFirstPanel;

            public Sprite defaultBackground;

            public AudioClip defaultButtonSound;

            public List<MenuPanel.MenuSet> menuSets = new List<MenuPanel.MenuSet>();
            public List<MenuDialog.Settings> menuDialogSets = new List<MenuDialog.Settings>();

            public MenuPanel.MenuSet ReturnMenuSet(string description)
            {
                return menuSets.FirstOrDefault(set => set.description == description);
            }

            public MenuDialog.Settings ReturnMenuDialogSettings(string description)
            {
                return menuDialogSets.FirstOrDefault(set => set.description == description);
            }
        }

        /// <summary>
        /// Optional overlay switched by ShowMenuBlocker; when it is null, blocker calls do nothing.
        /// </summary>
        public GameObject menuBlocker;

        public List<MenuPanel> menuPanels = new List<MenuPanel>();

        /// <summary>
        /// Panel most recently opened through ActivatePanel or SetActivePanel. It becomes null when
        /// that panel reports its close.
        /// </summary>
        private MenuPanel activePanel;

        private Settings settings;
        private AudioManager audioManager;

        [Inject]
        public void Construct(Settings settings, AudioManager audioManager)
        {
            this.settings = settings;
            this.audioManager = audioManager;

            // CheckReferences must run before Init, because Init reads menuPanels[0] when
            // auto-opening.
            CheckReferences();

            Init();
        }

        public void Init()
        {
            gameObject.SetActive(true);

            // Auto-open shows the first listed panel with the blocker on, without closing any
            // other panel.
            if (settings.autoOpenFirstPanel && menuPanels.Any())
            {
                ActivatePanel(menuPanels[0].description, false, true);
            }
        }

        /// <summary>
        /// Closing the previous panel goes through MenuPanel.ClosePanel, which calls PanelClosed,
        /// clearing activePanel and hiding the blocker. The new panel is assigned only after that,
        /// and the blocker comes back only when activateBlocker is true. Passing the current panel
        /// with closePreviousPanel true closes it and then reopens it through InitMenuPanel.
        /// </summary>
        public void ActivatePanel(string description, bool closePreviousPanel, bool activateBlocker)
        {
            MenuPanel menuPanel = ReturnMenuPanel(description);

            if (menuPanel == null)
            {
                Debug.LogWarning(description + " MenuPanel not found");
                return;
            }

            if (closePreviousPanel && activePanel != null)
            {
                activePanel.ClosePanel();
            }

            activePanel = menuPanel;

            InitMenuPanel(activePanel);

            if (activateBlocker)
            {
                ShowMenuBlocker(true);
            }
        }

        /// <summary>
        /// Same steps as the description overload, for callers that already hold the panel. The
        /// panel need not be in menuPanels, because nothing here looks it up.
        /// </summary>
        public void ActivatePanel(MenuPanel menuPanel, bool closePreviousPanel, bool activateBlocker)
        {
            if (menuPanel == null)
            {
                Debug.LogWarning("MenuPanel not found");
                return;
            }

            if (closePreviousPanel && activePanel != null)
            {
                activePanel.ClosePanel();
            }

            activePanel = menuPanel;

            InitMenuPanel(activePanel);

            if (activateBlocker)
            {
                ShowMenuBlocker(true);
            }
        }

        public bool IsPanelActive(string description)
        {
            MenuPanel menuPanel = ReturnMenuPanel(description);

            if (menuPanel == null)
            {
                Debug.LogWarning(description + " MenuPanel not found");
                return false;
            }

            return menuPanel.gameObject.activeInHierarchy;
        }

        public bool IsPanelActive(MenuPanel menuPanel)
        {
            if (menuPanel == null)
            {
                Debug.LogWarning("MenuPanel not found");
                return false;
            }

            return menuPanel.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Closes the panel only if it is active in the hierarchy, so an already hidden panel does
        /// not trigger PanelClosed or hide the blocker.
        /// </summary>
        public void DeActivatePanel(string description)
        {
            MenuPanel menuPanel = ReturnMenuPanel(description);

            if (menuPanel == null)
            {
                Debug.LogWarning(description + " MenuPanel not found");
                return;
            }

            if (IsPanelActive(menuPanel))
            {
                menuPanel.ClosePanel();

                if (activePanel == menuPanel)
                {
                    activePanel = null;
                }
            }
        }

        /// <summary>
        /// Unlike the description overload, this closes the panel even when it is already inactive,
        /// which still runs PanelClosed and hides the blocker.
        /// </summary>
        public void DeActivatePanel(MenuPanel menuPanel)
        {
            if (menuPanel == null)
            {
                Debug.LogWarning("MenuPanel not found");
                return;
            }

            menuPanel.ClosePanel();

            if (activePanel == menuPanel)
            {
                activePanel = null;
            }
        }

        /// <summary>
        /// A null MenuSet is still passed on; MenuPanel.Init then only activates the panel.
        /// </summary>
        private void InitMenuPanel(MenuPanel menuPanel)
        {
            MenuPanel.MenuSet menuSet = settings.ReturnMenuSet(menuPanel.description);

            menuPanel.Init(menuSet);

            if (menuSet != null)
            {
                InitMenuDialog(menuPanel, menuSet);
            }
        }

        /// <summary>
        /// A dialog starts only when three things hold: the set names a dialog, Settings has an
        /// entry with that description, and that entry has at least one step.
        /// </summary>
        private void InitMenuDialog(MenuPanel menuPanel, MenuPanel.MenuSet menuSet)
        {
            if (!string.IsNullOrEmpty(menuSet.menuDialog))
            {
                MenuDialog.Settings menuDialogSettings = settings.ReturnMenuDialogSettings(menuSet.menuDialog);

                if (menuDialogSettings != null && menuDialogSettings.dialogSteps.Any())
                {
                    menuPanel.InitDialog(menuDialogSettings);
                }
            }
        }

        /// <summary>
        /// An unknown description gives null, which the reference overload ignores without a
        /// warning.
        /// </summary>
        public void ClosePanel(string description)
        {
            MenuPanel menuPanel = ReturnMenuPanel(description);

            ClosePanel(menuPanel);
        }

        public void ClosePanel(MenuPanel menuPanel)
        {
            if (menuPanel != null)
            {
                menuPanel.ClosePanel();
            }
        }

        /// <summary>
        /// Closing goes through the panel itself, so PanelClosed then clears activePanel and hides
        /// the blocker.
        /// </summary>
        public void CloseActivePanel()
        {
            if (activePanel != null)
            {
                activePanel.ClosePanel();
            }
        }

        /// <summary>
        /// Called by MenuPanel.ClosePanel. The blocker is hidden whenever any panel closes, not
        /// only the current one.
        /// </summary>
        public void PanelClosed(MenuPanel menuPanel)
        {
            if (activePanel == menuPanel)
            {
                activePanel = null;
            }

            ShowMenuBlocker(false);
        }

        /// <summary>
        /// Changes which panel counts as current without opening or closing anything; an unknown
        /// description leaves it unchanged.
        /// </summary>
        public void SetActivePanel(string description)
        {
            MenuPanel menuPanel = ReturnMenuPanel(description);

            if (menuPanel != null)
            {
                activePanel = menuPanel;
            }
        }

        public void ShowMenuBlocker(bool enable)
        {
            if (menuBlocker != null)
            {
                menuBlocker.SetActive(enable);
            }
        }

        public void PlayDefaultUIButtonSound()
        {
            PlaySound(settings.defaultButtonSound);
        }

        /// <summary>
        /// Does nothing when either the manager or the clip is null, so an unset default button
        /// sound stays silent.
        /// </summary>
        public void PlaySound(AudioClip audioClip)
        {
            if (audioManager != null && audioClip != null)
            {
                audioManager.PlayUIClip(audioClip, false);
            }
        }

        /// <summary>
        /// A missing panel gives null instead of an exception.
        /// </summary>
        public MenuPanelItem ReturnMenuPanelItem(string menuDescription, string itemDescription)
        {
            MenuPanel menuPanel = ReturnMenuPanel(menuDescription);

            return menuPanel != null ?
                ReturnMenuPanelItem(menuPanel, itemDescription) :
                null;
        }

        /// <summary>
        /// The panel must not be null, because its item list is read directly.
        /// </summary>
        public MenuPanelItem ReturnMenuPanelItem(MenuPanel menuPanel, string description)
        {
            return menuPanel.menuPanelItems.FirstOrDefault(item => item.description == description);
        }

        public MenuPanel ReturnMenuPanel(string description)
        {
            return menuPanels.FirstOrDefault(menuPanel => menuPanel.description == description);
        }
        
        /// <summary>
        /// Looks for the first T on the named item or its children, inactive ones included. The
        /// given component is returned only when the panel or the item is missing; an item without
        /// a T yields null.
        /// </summary>
        public T ReturnMenuPanelItemComponent<T>(T component, string menuPanel, string menuItem)
        {
            MenuPanelItem item = ReturnMenuPanelItem(menuPanel, menuItem);

            return item != null ?
                item.GetComponentInChildren<T>(true) :
                component;
        }

        /// <summary>
        /// In the Unity Editor, Application.Quit has no effect.
        /// </summary>
        public void ExitGame()
        {
            Debug.Log("Application ending after " + Time.time + " seconds");
            Application.Quit();
        }

        /// <summary>
        /// Falls back to every MenuPanel under this object, inactive ones included, only when the
        /// list is empty. A partly filled list is kept as it is.
        /// </summary>
        private void CheckReferences()
        {
            // check if MenuPanels is populated
            if (!menuPanels.Any())
            {
                menuPanels = GetComponentsInChildren<MenuPanel>(true).ToList();
            }
        }
    }
}
