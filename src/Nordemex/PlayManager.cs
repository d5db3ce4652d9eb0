/*
 * Runs a single task's play session in the scene. It looks up the task for the saved lesson, fills
 * the level GUI, arms the timer and builds the task UI, and only then shows the play panel. Player
 * actions such as choosing an answer, finishing feedback, saving and resetting are not handled
 * here; they are passed to the scene state manager as named events. During injection the timer's
 * time-up event is hooked, so when time runs out the session is marked as timed out and not
 * perfect, and the time-up panel is shown. Finishing a task clears it and goes back to level
 * selection, either at once or after a save event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Newtonsoft.Json;
using Template.Client;
using Template.Helpers;

namespace Template.Nordemex
{   
    public class PlayManager : MonoBehaviour
    {
        public GameObject playPanel;
        public Image interactionBlocker;
        public Transform timerParticleTarget;

        [HideInInspector]
        public Unit currentUnit;
        /// <summary>
        /// Must be set before CreateSelectedTask runs, because its lessonId is used as the key for
        /// the task lookup.
        /// </summary>
        [HideInInspector]
        public LessonProgress currentTaskSavedData;

        /// <summary>
        /// The task's time limit exactly as passed to SetTimer. The GUI receives this value
        /// unchanged, while the timer receives it multiplied by 1000, so a limit of 60 becomes
        /// 60000.
        /// </summary>
        private int timerDuration;
        
        [HideInInspector]
        public GameManager gameManager;
        
        private TaskManager taskManager;
        private SceneStateManager sceneStateManager;
        private HelpersSettings helpersSettings;
        private Timer timer;
        private LevelGUI levelGUI;
        private LoginManager loginManager;
        private ContentManager contentManager;
        private AvatarManager avatarManager;

        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
        }
        public Settings settings = new Settings();
        
        [Inject]
        public void Construct( Settings settings , TaskManager taskManager , SceneStateManager sceneStateManager , GameManager gameManager , HelpersSettings helpersSettings , Timer timer , LevelGUI levelGUI,  LoginManager loginManager, ContentManager contentManager, AvatarManager avatarManager)
        {
            this.settings = settings;
            this.taskManager = taskManager;
            this.gameManager = gameManager;
            this.helpersSettings = helpersSettings;
            this.timer = timer;
            this.levelGUI = levelGUI;
            this.loginManager = loginManager;
            this.contentManager = contentManager;
            this.avatarManager = avatarManager;
            this.sceneStateManager = sceneStateManager;
            // Because of this subscription, TimeUp runs every time the injected timer raises
            // onTimeUp, no matter which code started the timer.
            timer.onTimeUp.AddListener(TimeUp);
        }

        ////////////////////////////////////////
        /// Task
        ////////////////////////////////////////
        
        /// <summary>
        /// Participant Selects a generic from the task list
        /// </summary>
        public void CreateSelectedTask()
        {
            TaskGenericType taskData = contentManager.ReturnTaskByTaskId(currentTaskSavedData.lessonId);

            // If no task matches the lessonId, the method logs a warning and returns. The GUI,
            // timer and play panel are then left as they were.
            if (taskData == null)
            {
                Debug.LogWarning("Missing task with lessonId: " + currentTaskSavedData.lessonId);
                return;
            }

            if (settings.debugOn) Debug.Log("Loaded task:\n" + JsonConvert.SerializeObject(taskData, Formatting.Indented));

            levelGUI.UpdatePlayerAvatar( avatarManager.ReturnCurrentAvatarSprite());
            
            levelGUI.UpdateTexts(taskData);
            
            // This resets and arms the timer but does not start it; StartTimer has to be called
            // separately later.
            SetTimer(taskData.timeLimit);
            
            taskManager.CreateTaskUI(taskData);
            
            ShowPlayPanel(true);
        }
        
        public void ShowPlayPanel(bool enable)
        {
            playPanel.gameObject.SetActive(enable);
        }

        public void SetInteraction(bool enable)
        {
            // The blocker works the other way round: allowing interaction hides it, and blocking
            // interaction shows it.
            interactionBlocker.gameObject.SetActive(!enable);
        }

        ////////////////////////////////////////
        /// Timer
        ////////////////////////////////////////
        
        /// <summary>
        /// Set timer for task duration
        /// </summary>
        public void SetTimer(int timerVal)
        {
            timerDuration = timerVal;

            timer.totalTime = timerDuration * 1000;
            
            ResetTimer();
        }

        public void ResetTimer()
        {
            timer.Reset();

            // Whether the timer is active is decided by the helper settings' timerOn flag on every
            // reset, not by the task.
            timer.Activate(helpersSettings.timerSettings.timerOn);
            
            levelGUI.InitTimer(timerDuration);
        }
        
        public void StartTimer()
        {
            timer.StartTimer();

            // Besides starting the timer, this also clears gameManager.isAnimating, so starting
            // the timer marks the end of the animation phase.
            gameManager.isAnimating = false;
        }

        public void PauseTimer(bool paused)
        {
            timer.Pause( paused );
        }
       
        public void StopTimer()
        {
            timer.Stop();
        }
        
        public int RemainingTimer()
        {
            return timer.ReturnTimer();
        }

        ////////////////////////////////////////
        /// Selection
        ////////////////////////////////////////
        
        public void SelectAnswer(AnswerItem answerItem)
        {
            sceneStateManager.PlayerEvents("SelectAnswer", answerItem);
        }

        ////////////////////////////////////////
        /// Feedback
        ////////////////////////////////////////
        
        public void AnswerFeedbackCompleted(AnswerItem answerItem)
        {
            sceneStateManager.PlayerEvents("AnswerFeedbackCompleted", answerItem);
        }

        ////////////////////////////////////////
        /// Completed
        ////////////////////////////////////////
        
        public void TaskCompleted(bool saveProgress = false)
        {
            gameManager.gameSession.newGame = true;

            // The time-up panel is hidden here, so a task that timed out does not leave the panel
            // visible over the next screen.
            taskManager.timeUpPanel.gameObject.SetActive(false);

            taskManager.ClearCurrentTask();

            // When saveProgress is true, the state does not change here. SaveProgressCompleted has
            // to be called after the SaveUserProgress event to reach level selection.
            if (saveProgress)
            {
                sceneStateManager.PlayerEvents("SaveUserProgress");
            }
            else
            {
                SaveProgressCompleted();
            }
        }

        public void SaveProgressCompleted()
        {
            sceneStateManager.ChangeState(SceneStates.levelSelection);
        }

        /// <summary>
        /// Displays out of time panel
        /// </summary>
        public void TimeUp()
        {
            if (settings.debugOn) Debug.Log("Time up");

            // Running out of time also rules out a perfect level, whatever happened before.
            gameManager.gameSession.timeUp = true;

            gameManager.gameSession.perfectLevel = false;
            
            taskManager.timeUpPanel.gameObject.SetActive( true );
        }

        public void ResetUserData()
        {
            sceneStateManager.PlayerEvents("ResetUserData");
        }

        public void ReturnToMenu()
        {
            // Unlike TaskCompleted, this leaves the game-session flags alone and goes to the login
            // state instead of level selection.
            taskManager.ClearCurrentTask();
            
            sceneStateManager.ChangeState(SceneStates.login);
        }
    }
}
