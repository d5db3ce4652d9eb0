/*
 * The pause/options scene state. On entry it caches the exit button, initialises and shows the
 * options GUI with the sound settings and version text, then switches the game state to paused.
 * Menu events are matched against the button names in Settings to pick a handler. Resume saves the
 * settings and returns to play or table. Exit opens a confirmation panel: Yes saves the settings,
 * resets the play panel and reports the current task as not completed, while No returns to the
 * main panel.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Template.Nordemex
{
    public class SceneStateOptions : SceneStateAny
    {
        [Serializable]
        public class Settings
        {
            /// <summary>
            /// These strings are panel and item names, used both to find UI components and to match
            /// incoming menu events.
            /// </summary>
            public string mainPanel;
            public string resumeButton;
            public string exitButton;
            public string versionTxt;
            public string confirmExitLevelPanel;
            public string yesButton;
            public string noButton;
        }

        #region Variables

        private Button                      exitButton;

        private Settings                    settings;

        private GameManager                 gameManager;
        private Helpers.GameInfo            gameInfo;
        private PlayManager                 playManager;
        private Helpers.OptionsGUI          optionsGUI;
        private Helpers.SaveUtillity        saveUtillity;
        private Helpers.GameSavedSettings   gameSavedSettings;
        private LevelManager                levelManager;

        #endregion Variables

        #region Construction, Setup, Injection

        [Inject]
        public void Construct(Settings settings, GameManager gameManager, Helpers.GameInfo gameInfo, PlayManager playManager, Helpers.OptionsGUI optionsGUI, Helpers.SaveUtillity saveUtillity, Helpers.GameSavedSettings gameSavedSettings, LevelManager levelManager)
        {
            this.settings = settings;
            this.gameManager = gameManager;
            this.gameInfo = gameInfo;
            this.playManager = playManager;
            this.optionsGUI = optionsGUI;
            this.saveUtillity = saveUtillity;
            this.gameSavedSettings = gameSavedSettings;
            this.levelManager = levelManager;
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            // fill main panel with items
            InitMainPanelItems();

            // helpersSettings comes from the base state.
            optionsGUI.Init(helpersSettings.soundSettings);
            optionsGUI.Show(true);
            // The version text is read from the "version" entry already loaded in gameInfo.
            optionsGUI.UpdateVersionTxt(gameInfo.entries["version"]);

            // The paused state is set only after the options GUI is ready.
            stateManager.SwitchState(Helpers.GameState.paused);
        }

        public void ShowMainPanel()
        {
            menuManager.ActivatePanel(settings.mainPanel, false, true);
        }

        private void UpdateGameVersion()
        {
            gameInfo.LoadInfoFiles();
            // Reloads the info files and updates the version text only when loading succeeded.
            if (gameInfo.HasLoaded()) { optionsGUI.UpdateVersionTxt(gameInfo.entries["version"]); }
        }

        #endregion Construction, Setup, Injection

        #region button events

        public void ResumeButtonClicked()
        {
             gameSavedSettings.SaveSettingsToDefaultFile();
             // newGame is still true only if SceneStatePlay has not yet started the task; in that
             // case resume goes to play to start it, otherwise to table.
             ChangeSceneState(gameManager.gameSession.newGame ? SceneStates.play : SceneStates.table);
        }

        public void ExitButtonClicked()
        {
            menuManager.ActivatePanel(settings.confirmExitLevelPanel, false, true);
        }

        public void YesButtonClicked()
        {
            gameSavedSettings.SaveSettingsToDefaultFile();
            menuManager.ClosePanel(settings.confirmExitLevelPanel);

            // Cleared here so SceneStatePlay.OptionsButtonClicked is not blocked afterwards.
            gameManager.isAnimating = false;

            playManager.ShowPlayPanel(false);
            playManager.SetInteraction(true);

            // For units in the special category, currentUnit is dropped before the task is
            // reported.
            if (playManager.currentUnit.settings.categoryId == levelManager.settings.specialCategoryId)
            {
                playManager.currentUnit = null;
            }

            // false reports the task as not completed.
            playManager.TaskCompleted(false);
        }

        public void NoButtonClicked()
        {
            menuManager.ClosePanel(settings.confirmExitLevelPanel);
            // Returns focus to the main options panel after the confirmation closes.
            menuManager.SetActivePanel(settings.mainPanel);
        }

        #endregion

        #region On exit

        // fills panel with items
        private void InitMainPanelItems()
        {
            // add references
            if (exitButton == null)
                exitButton = menuManager.ReturnMenuPanelItemComponent<Button>(exitButton, settings.mainPanel, settings.exitButton);

            // Hidden while a new game has not started yet.
            exitButton.gameObject.SetActive(!gameManager.gameSession.newGame);
        }

        public override void OnStateExit(SceneStates newState)
        {
            base.OnStateExit(newState);

            // The main panel is hidden when this state is left.
            menuManager.DeActivatePanel(settings.mainPanel);
         }

        #endregion

        #region  Events

        protected override MenuEvent ReturnMenuEventMethod(string description)
        {
            Debug.Log(description + " menu event");
            // The first name that matches wins; an unmatched description yields no handler.
            return  description == settings.resumeButton     ?   ResumeButtonClicked    :
                    description == settings.yesButton        ?   YesButtonClicked       :
                    description == settings.noButton         ?   NoButtonClicked        :
                    description == settings.exitButton      ?   ExitButtonClicked     : null;
        }
        #endregion

    }
}
