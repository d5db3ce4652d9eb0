/*
 * The in-game scene state. On entry it switches to inGame, caches the options button and checks
 * the music. If the new-game flag is set, it clears the flag and asks PlayManager to build the
 * selected task. Saving progress offline writes local data when enabled. Online, the user save
 * JSON is posted with counted attempts; the reply arrives in GetUserDataJson, which then posts
 * progress data. That reply arrives in GetProgressDataResult, which completes the save in
 * PlayManager. nextActionAfterResponse is the string marker that chains these steps.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using UniRx;
using Newtonsoft.Json;
using Template.Helpers;

namespace Template.Nordemex
{
    public class SceneStatePlay : SceneStateAny
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public string musicClipName;
            public string mainPanel;
            public string playButton;
            public string optionsButton;  
            public string popUpPoint;
            public float firstQuestionDelay;
            public float endGameDelay;
            public string retryNetworkButton;
            public string logoutNetworkButton;
            public string retryCallButton;
        }

        #region Variables

        private Transform               settingsButton;

        /// <summary>
        /// Takes "none", "SaveProgressData" or "SaveProgressCompleted"; the callbacks below read it
        /// to decide whether to continue the chain.
        /// </summary>
        private string                  nextActionAfterResponse = "none";
        private bool                    useLocalSaves = false;

        private Settings                settings;

        private GameManager             gameManager;
        private PlayManager             playManager;
        private LoginManager            loginManager;
        private TaskSelectionUI            taskSelectionUI;


        #endregion Variables 

        #region Construction, Setup, Injection

        [Inject]
        public SceneStatePlay(Settings settings, GameManager gameManager, PlayManager playManager, LoginManager loginManager, TaskSelectionUI taskSelectionUI)
        {
            this.settings           = settings;
            this.gameManager        = gameManager;
            this.playManager        = playManager;
            this.loginManager       = loginManager;
            this.taskSelectionUI    = taskSelectionUI;
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            // set game state InGame
            stateManager.SwitchState(Helpers.GameState.inGame);

            // fill main panel with items
            InitMainPanelItems();

            // Starts or keeps the play music, through the base state, using the configured clip
            // name.
            CheckMusic(settings.musicClipName);

            if (gameManager.gameSession.newGame)
            {
                StartNewGame();
            }
        }

        private void StartNewGame()
        {
            // Cleared before starting, so returning from options does not create the task again;
            // options' Resume then goes to table.
            gameManager.gameSession.newGame = false;
            // Blocks OptionsButtonClicked until other code clears it.
            gameManager.isAnimating = true;

            StartPlaying(); 
        }

        private void StartPlaying()
        {
            playManager.CreateSelectedTask();
        }
        #endregion Construction, Setup, Injection

        #region Control

        public override void PlayerEvents(string eventDescription, params object[] values)
        {
            // The first value is logged only when present and non-null.
            if (settings.debugOn) Debug.Log(eventDescription + " " + ((values != null && values.Length > 0 && values[0] != null) ? values[0].ToString() : String.Empty));

            switch (eventDescription)
            {
                // The only event this state handles; others log a warning.
                case "SaveUserProgress":
                    SaveUserProgress();
                    break;

                default:
                    Debug.LogWarning("PlayerEvent: " + eventDescription + " not exist");
                    break;
            }
        }
        #endregion Update

        #region Events

        #region Save User Progress
        private void SaveUserProgress()
        {
            // Save in device only
            if (commManager.settings.offlineMode)
            {
                // Offline without localSaveData, nothing is saved and SaveProgressCompleted is not
                // called.
                if (commManager.settings.localSaveData)
                {
                    loginManager.SaveActiveUserData();
                    playManager.SaveProgressCompleted();
                }
            }
            // try send for server
            else
            {
                // Tells GetUserDataJson to continue with the progress post once the save JSON
                // reply arrives.
                nextActionAfterResponse = "SaveProgressData";
                // Resetting the counter gives each save the full attempt budget that
                // ReachedMaxAttempts checks.
                callAttempts = 0;
                ConnectionAttempt(PostUserDataJsonAttempt);
            }
        }

        private void PostUserDataJsonAttempt()
        {
            // Stops posting once the base state's attempt limit is reached.
            if (ReachedMaxAttempts()) return;

            Client.RootUserSaveJson rootUserSaveJson = new Client.RootUserSaveJson(loginManager.activeUserData.userSaveJson);
            // Passing this makes the reply come back to this state's GetUserDataJson override.
            commManager.oAuthCalls.PostUserDataJsonAttempt(rootUserSaveJson, "POST_UserSaveJson", this, commManager.ReturnAccessToken()); 

            if (commManager.settings.debugOn) Debug.Log("Call attempt: "+ callAttempts);
        }

        public override void GetUserDataJson(Client.UserDataJson userDataJson)
        {
            // if NULL, init and save new 
            if (userDataJson == null || userDataJson.dataText.IsNullOrEmpty())
            {
                // A missing or empty reply is treated as a new user: a default save is loaded and
                // posted.
                Debug.LogWarning("No userDataJson, Initializing new");
                InitUserSaveJson();
            }
            else
            {
                Client.RootUserSaveJson data = new Client.RootUserSaveJson();
                // Yields null when the text cannot be parsed, which is handled below.
                data = Tools.LoadDataModelFromJsonText<Client.RootUserSaveJson>(data, userDataJson.dataText);

                // load new if error
                if (data == null)
                {
                    Debug.LogWarning("No userDataJson, Initializing new");
                    InitUserSaveJson();
                }
                else
                {
                    // correct loaded
                    if (settings.debugOn) Debug.Log("Loaded UserDataJson:\n" + JsonConvert.SerializeObject(data.userSaveJson, Formatting.Indented));

                    // If parsing succeeded but userSaveJson is null, nothing changes and the
                    // connection panels stay as they are.
                    if (data.userSaveJson != null)
                    {
                        loginManager.activeUserData.userSaveJson = data.userSaveJson;

                        // Both connection panels are hidden once valid data has arrived.
                        ShowConnectingPanel(false);
                        ShowNetworkStatusPanel(false);

                        if (settings.debugOn) Debug.Log("Next Action after Response: " + nextActionAfterResponse);
                        if (nextActionAfterResponse == "SaveProgressData")
                        {
                            // The marker is advanced before posting, so GetProgressDataResult
                            // knows this reply completes a save.
                            nextActionAfterResponse = "SaveProgressCompleted";
                            callAttempts = 0;
                            ConnectionAttempt(PostProgressDataAttempt);
                        }
                    }
                }
            }
        }

        private void InitUserSaveJson()
        {
            // Replaces the active save with the default one held by commManager, then posts it.
            // The marker and attempt count are left as they are, so a pending save chain continues
            // after the reply.
            commManager.LoadDummyUserSaveJson();
            loginManager.activeUserData.userSaveJson = commManager.userDataSet.userSaveJson;
            ConnectionAttempt(PostUserDataJsonAttempt);
        }

        private void PostProgressDataAttempt()
        {
            if (ReachedMaxAttempts()) return;

            // Wraps the local progress data in its root object for posting.
            Client.RootProgressData rootProgressData  = new Client.RootProgressData(loginManager.activeUserData.progressData);
            commManager.oAuthCalls.PostProgressDataAttempt("POST_ProgressData", this, commManager.ReturnAccessToken(), rootProgressData);

            if (commManager.settings.debugOn) Debug.Log("Call attempt: "+ callAttempts);
        }

        public override void GetProgressDataResult(Client.ProgressData progressData)
        {
            if (progressData != null)
            {
                // The reply replaces the local progress data.
                loginManager.activeUserData.progressData = progressData;

                // Only a reply to the save chain completes the save in PlayManager; other replies
                // just update the data.
                if (nextActionAfterResponse == "SaveProgressCompleted")
                {
                    // save data successful flow
                    playManager.SaveProgressCompleted();
                }
            }
            else
            {
                Debug.LogWarning("No progressData");
            }
        }

        #endregion

        #region button events

        public void OptionsButtonClicked()
        {
            // Options cannot open while isAnimating is set, for example right after StartNewGame.
            if (gameManager.isAnimating == true)
            {
                Debug.Log("Wait for the animation to complete to open the Settings panel");
                return;
            }

            ChangeSceneState(SceneStates.options);
        }
        #endregion

        #endregion Events

        #region After game - Exit Play

        public void ExitToClientScene()
        {
            // Unloads the active scene. Only when the game runs alone are unused assets released
            // and the application exited through menuManager.
            SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
            if (gameSettings.gameManagerSettings.runAlone == true)
            {
                Resources.UnloadUnusedAssets();
                menuManager.ExitGame();
            }
        }
        #endregion After level is cleared

        // fills panel with items
        private void InitMainPanelItems()
        {
            // add references
            if (settingsButton == null)
                settingsButton = menuManager.ReturnMenuPanelItemComponent<Transform>(settingsButton, settings.mainPanel,    settings.optionsButton);
        }

        public override void OnStateExit(SceneStates newState)
        {
            base.OnStateExit(newState);
         }

        protected override MenuEvent ReturnMenuEventMethod(string description)
        {
            Debug.Log(description + " menu event");
            // The three network buttons map to handlers from the base state; only options is
            // handled in this class.
            return  description == settings.retryNetworkButton         ? RetryNetworkButtonClicked  :
                    description == settings.logoutNetworkButton        ? LogoutNetworkButtonClicked :
                    description == settings.retryCallButton            ? RetryCallButtonClicked     :
                    description == settings.optionsButton              ? OptionsButtonClicked     : null;
        }
    }
}
