/*
 * The results scene state shown after a task ends. On entry it switches to results, caches the
 * replay and OK buttons, and judges a win from the report's completeCondition. It then shows the
 * panel, logs the report as JSON, adds the report's coins to the user's score and saves it,
 * enables the buttons and plays a finish effect. OK hides the panel and, only after a loss, goes
 * to level selection. Replay returns to play. Player events lead to level selection or the
 * collection state.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Template.Helpers;


namespace Template.Nordemex
{
    public class SceneStateResults : SceneStateAny
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public string musicClipName;
            public string mainPanel;
            public string replayButton;
            public string okButton;
        }

        #region Variables

        private Button                  replayButton;
        private Button                  okButton;

        /// <summary>
        /// A win is any completeCondition other than the name of CompleteCondition.incomplete.
        /// </summary>
        private bool win;

        private Settings                settings;

        private GameManager             gameManager;
        private LoginManager            loginManager;
        private ContentManager          contentManager;
        private Localization            localization;


        #endregion Variables

        #region Construction, Setup, Injection

        [Inject]
        public SceneStateResults(Settings settings, GameManager gameManager, LoginManager loginManager, ContentManager contentManager, Localization localization)
        {
            this.settings = settings;
            this.gameManager = gameManager;
            this.loginManager = loginManager;
            this.contentManager = contentManager;
            this.localization = localization;
        }

        public override void OnStateEnter()
        {
            stateManager.SwitchState(Helpers.GameState.results);

            InitMainPanelItems();

            // Registers the cached buttons with the base state; ActivateButtons(true) below
            // enables them.
            SetButtonList (new List<Button>() {replayButton, okButton});

            // Example: a completeCondition of "incomplete" gives false, and any other string gives
            // true.
            win = gameManager.report.completeCondition != CompleteCondition.incomplete.ToString();

            ShowMainPanel();
            // UpdateResults has an empty body.
            UpdateResults();
            SaveReport();
            ActivateButtons(true);
            PlayFinishSfx();
        }

        public void ShowMainPanel()
        {
            menuManager.ActivatePanel(settings.mainPanel, false, true);
        }

        private void UpdateResults()
        {
        }

        private void SaveReport()
        {
            Report report = gameManager.report;

            // plain Json
            RootReport rootReport = new RootReport(report);
            // The JSON is only written to the log.
            String json = JsonConvert.SerializeObject(rootReport);
            Debug.Log("Report:\n" + json);

            // scores
            loginManager.activeUserData.userSaveJson.score += report.coins;
            // The score is increased in the active save before LoginManager writes it.
            loginManager.SaveActiveUserData();
        }


        private void PlayFinishSfx()
        {
            // The clip name is a UnitStatus name: completedPerfect for a perfect win, completed
            // for any other win, and unlock for a loss.
            audioManager.PlayEffectClip(0, win ? (gameManager.gameSession.perfectLevel ? UnitStatus.completedPerfect.ToString() : UnitStatus.completed.ToString()) : UnitStatus.unlock.ToString());
        }

        private void PlayResultMusic()
        {
            CheckMusic(settings.musicClipName);
        }
        #endregion Construction, Setup, Injection

        #region Button Events

        private void OkButtonClicked() 
        {
            menuManager.DeActivatePanel(settings.mainPanel);
            // After a win, OK only hides the panel and the state stays unchanged.
            if (!win)
                ToLevelSelection();
        }

        private void ReplayButtonClicked()
        {
            menuManager.DeActivatePanel(settings.mainPanel);
            ChangeSceneState(SceneStates.play);
        }

        public override void PlayerEvents(string eventDescription, params object[] values)
        {
            // The first value is appended with no separator.
            if (settings.debugOn) Debug.Log(eventDescription + ((values != null && values.Length > 0) ? values[0].ToString() : String.Empty));

            switch (eventDescription)
            {
                case "ToLevelSelection":
                    ToLevelSelection();
                    break;

                case "CompletedCollectionForFirstTime":
                    CompletedCollectionForFirstTime();
                    break;

                default:
                    Debug.LogWarning("PlayerEvent: " + eventDescription + " not exist");
                    break;
            }
        }

        #endregion

        private void ToLevelSelection()
        {
            CheckMusic(settings.musicClipName);
            ChangeSceneState(SceneStates.levelSelection);
        }

        private void CompletedCollectionForFirstTime()
        {
            CheckMusic(settings.musicClipName);
            ChangeSceneState(SceneStates.collection);
        }

        public override void OnStateExit(SceneStates newState)
        {
            base.OnStateExit(newState);
        }

        private void InitMainPanelItems()
        {
            // add references
            if (replayButton == null)
                replayButton        = menuManager.ReturnMenuPanelItemComponent<Button>(replayButton,    settings.mainPanel,   settings.replayButton);
            // Lookups run only while a reference is empty, so later entries reuse the cached
            // buttons.
            if (okButton == null)
                okButton            = menuManager.ReturnMenuPanelItemComponent<Button>(okButton,        settings.mainPanel,   settings.okButton);
        }

        protected override MenuEvent ReturnMenuEventMethod(string description)
        {
            Debug.Log(description + " menu event");
            // Unmatched descriptions yield no handler.
            return  description        == settings.replayButton         ? ReplayButtonClicked   :
                    description        == settings.okButton             ? OkButtonClicked       : null;
        }
    }
}
