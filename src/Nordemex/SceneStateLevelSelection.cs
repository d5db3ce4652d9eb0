/*
 * Scene state for the level menu. Entering it sets the menu game state, shows its main panel and
 * checks the music. An int click is handed to UnitButtonClicked, which gives PlayManager the
 * chosen unit and its saved progress, marks a new game and switches to the play state.
 */
using System;
using System.Linq;
using UnityEngine;
using Zenject;
using Template.Client;

namespace Template.Nordemex
{
    public class SceneStateLevelSelection : SceneStateAny
    {
        [Serializable]
        public class Settings
        {
            public string musicClipName;
            public string mainPanel;
        }

        private Settings settings;

        private GameManager gameManager;
        private PlayManager playManager;
        private LoginManager loginManager;
        private LevelManager levelManager;

        [Inject]
        public void Construct(Settings settings, GameManager gameManager, PlayManager playManager, LoginManager loginManager, LevelManager levelManager)
        {
            this.settings = settings;
            this.gameManager = gameManager;
            this.playManager = playManager;
            this.loginManager = loginManager;
            this.levelManager = levelManager;
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            stateManager.SwitchState(Helpers.GameState.menu);

            menuManager.ActivatePanel(settings.mainPanel, false, true);

            CheckMusic(settings.musicClipName);
        }

        /// <summary>
        /// The unit's lesson becomes the task to play, from the user's progress when it has one
        /// </summary>
        public void UnitButtonClicked(int index)
        {
            // The index comes straight from the button; a value outside the unit list throws
            // ArgumentOutOfRangeException.
            Unit unit = levelManager.settings.units[index];

            playManager.currentUnit = unit;
            // Uses the user's own LessonProgress object when one has this lessonId; e.g. lessonId
            // 7 with saved entries 3 and 7 picks the entry for 7. Otherwise a new entry is made,
            // and it is not added to the list.
            playManager.currentTaskSavedData = loginManager.activeUserData.progressData.lessonProgress.FirstOrDefault(lesson => lesson.lessonId == unit.settings.lessonId)
                                               ?? new LessonProgress { lessonId = unit.settings.lessonId };

            // Set before the state change, so the flag is already true when the play state is
            // entered.
            gameManager.gameSession.newGame = true;

            ChangeSceneState(SceneStates.play);
        }

        public override void OnStateExit(SceneStates newState)
        {
            base.OnStateExit(newState);

            menuManager.DeActivatePanel(settings.mainPanel);
        }

        protected override MenuEvent ReturnMenuEventMethod(string description)
        {
            // Returns null because this state has no handler for string clicks.
            return null;
        }

        protected override MenuEventInt ReturnMenuEventIntMethod(int parameter)
        {
            // Returns the same handler for any parameter; UnitButtonClicked reads the value as an
            // index into the units list.
            return UnitButtonClicked;
        }
    }
}
