/*
 * Acts as the startup scene state. It logs the product name and version, copies the timer-on
 * setting onto the timer, and in offline mode with local saving loads or creates the saved game
 * settings. It then moves straight to login when the login manager is enabled, or to level
 * selection otherwise. All of its event lookups return null, so UI events do nothing while this
 * state is active.
 */
using Zenject;
using UnityEngine;
using Template.Helpers;
using Template.Client;

namespace Template.Nordemex
{
    public class SceneStateInit  : SceneStateAny 
    {
        private TimerSettings timerSettings;
        private Timer timer;
        
        private ContentManager contentManager;

        private GameSavedSettings gameSavedSettings;

        private GameInfo gameInfo;

        [Inject]
        public void Construct( TimerSettings timerSettings , Timer timer , ContentManager contentManager, GameSavedSettings gameSavedSettings , CommManager commManager, GameInfo gameInfo)
        {
            this.timerSettings = timerSettings;
            this.timer = timer;
            this.contentManager = contentManager;
            this.gameSavedSettings = gameSavedSettings;
            // commManager is also set by the base Construct; this line assigns the same field
            // again.
            this.commManager = commManager;
            this.gameInfo = gameInfo;
        }
        
        public override void OnStateEnter()
        {   
            base.OnStateEnter();

            Debug.Log( Application.productName + " " + gameInfo.ReturnEntry("version") );
            
            timer.timerOn = timerSettings.timerOn;

            // Both offline mode and local save data must be on; otherwise saved settings are
            // neither loaded nor written.
            if ( commManager.settings.offlineMode && commManager.settings.localSaveData )
            {
                LoadGameSettings();
            }
            
            // The state changes inside OnStateEnter itself, so this state hands over control as
            // soon as it is entered.
            ChangeSceneState( gameSettings.gameManagerSettings.useLoginManager ? SceneStates.login : SceneStates.levelSelection );
        }
        
        private void LoadGameSettings()
        {
            gameSavedSettings.LoadSettingsFromDefaultFile();

            // If settingsDictionaries is still null after loading, there are no saved settings, so
            // defaults are built from the helper sound settings.
            if ( gameSavedSettings.settingsDictionaries == null )
            {
                gameSavedSettings.InitDefaultSettings( helpersSettings.soundSettings );
            }
            else
            {
                // When saved settings exist, the default audio values are updated first, then the
                // sound settings are synced, and finally the audio manager applies the resulting
                // volumes.
                gameSavedSettings.UpdateDefaultAudioSettings( helpersSettings.soundSettings );
                
                gameSavedSettings.UpdateSoundSettings( helpersSettings.soundSettings );

                audioManager.UpdateVolumesFromSoundSettings();   
            }
            
            // Both branches end here, so the default file is written back after a fresh start as
            // well as after a merge.
            gameSavedSettings.SaveSettingsToDefaultFile();
        }
        
        public override void OnStateExit(SceneStates newState)
        {
            base.OnStateExit(newState);
        }
        
        protected override MenuEvent ReturnMenuEventMethod(string description)
        {
            return null;
        }

        protected override MenuEventString ReturnMenuEventStringMethod(string description)
        {
            return null;
        }

        protected override MenuEvent ReturnMenuEventIndexMethod(int index)
        {
            return null;
        }

        protected override MenuEventInt ReturnMenuEventIntMethod(int parameter)
        {
            return null;
        }
    }
}
