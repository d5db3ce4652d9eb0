/*
 * Provides the base for every scene state. Dependencies are injected once, and subclasses override
 * the enter and exit hooks, the empty result callbacks, and the lookup methods that map a UI event
 * to a handler. Button, input-field and index events ask the matching lookup for a delegate and
 * call it only if one is returned, so an unknown description is simply ignored. Network calls go
 * through ConnectionAttempt, which stores the call and either runs it at once or pings first and
 * runs it when NetStatusResult reports success. A failed ping replaces the connecting panel with
 * the network status panel, and its retry buttons reuse the stored call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Template.Client;
using Template.Helpers;

namespace Template.Nordemex
{
    public abstract class SceneStateAny : ISceneState, IReturnCommunication
    {
        /// <summary>
        /// Holds whatever list was last passed to StateArguments. It is kept as is and never
        /// cleared in this class.
        /// </summary>
        protected List<object> arguments;

        protected SceneStateManager sceneStateManager;
        protected MenuManager menuManager;
        protected AudioManager audioManager;
        protected MenuEvents menuEvents;
        protected StateManager stateManager;

        protected HelpersSettings helpersSettings;
        protected GameSettings gameSettings;

        protected bool debugOn;

        protected ClientManager clientManager;
        protected CommManager commManager;
        protected ProgressManager progressManager;

        protected MenuEvent menuEvent;
        protected MenuEventString menuEventString;
        protected MenuEventInt menuEventInt;

        protected StateFlow stateFlow;

        /// <summary>
        /// The call most recently passed to ConnectionAttempt. It is run after a successful ping
        /// and reused by both retry buttons.
        /// </summary>
        protected System.Action currentCallAction;

        protected ConnectingPanel connectingPanel;
        protected NetStatusPanel netStatusPanel;

        protected List<Button> buttons;

        /// <summary>
        /// Counts the failures reported through ReachedMaxAttempts. Nothing in this class resets
        /// it.
        /// </summary>
        protected int callAttempts;

        protected SceneStates nextState = SceneStates.none;

        [Inject]
        void Construct( MenuManager menuManager, AudioManager audioManager,
        MenuEvents menuEvents,
        SceneStateManager sceneStateManager, StateManager stateManager, 
        GameSettings gameSettings, HelpersSettings helpersSettings, 
        ClientManager clientManager, CommManager commManager, ProgressManager progressManager,
        ConnectingPanel connectingPanel, NetStatusPanel netStatusPanel)
        {
            this.menuManager = menuManager;
            this.audioManager = audioManager;
            this.menuEvents = menuEvents;
            this.sceneStateManager = sceneStateManager;
            this.stateManager = stateManager;

            this.gameSettings = gameSettings;
            this.helpersSettings = helpersSettings;

            this.clientManager = clientManager;
            this.commManager = commManager;
            this.progressManager = progressManager;

            this.connectingPanel = connectingPanel;
            this.netStatusPanel = netStatusPanel;
        }
        
        /// <summary>
        /// Every subclass must provide this lookup. Returning null makes the matching button,
        /// generic or input event do nothing.
        /// </summary>
        protected abstract MenuEvent ReturnMenuEventMethod(string description);
        /// <summary>
        /// These three lookups return null by default, so string, index and int events are ignored
        /// unless a subclass overrides them.
        /// </summary>
        protected virtual MenuEventString ReturnMenuEventStringMethod(string description) { return null; }
        protected virtual MenuEvent ReturnMenuEventIndexMethod(int index) { return null; }
        protected virtual MenuEventInt ReturnMenuEventIntMethod(int parameter) { return null; }

        protected delegate void MenuEvent();
        protected delegate void MenuEventInt(int index);
        protected delegate void MenuEventString(string description);
        
        public virtual void Update()
        {
            
        }

        public virtual void FixedUpdate()
        {
            
        }
        
        public virtual void OnStateEnter()
        {
            
        }
        
        /// <summary>
        /// By default an exit attempt goes straight to the state manager. Overriding this is where
        /// a state can do work before or instead of the change.
        /// </summary>
        public virtual void StateExitAttempt(SceneStates newState)
        {
            ChangeSceneState(newState);
        }

        ////////////////////////////////////////
        /// Sound
        ////////////////////////////////////////
        /// <summary>
        /// Called on state enter, if music is off or clip is missing, pauses music
        /// checks if clip is different, if so selects correct one from list and changes clip
        /// </summary>
        /// <param name="musicClipName"></param>
        protected void CheckMusic(string musicClipName)
        {
            // If the clip name is empty or music is switched off, nothing happens, so any music
            // already playing carries on.
            if ( !Tools.IsNullOrEmpty( musicClipName ) && helpersSettings.soundSettings.musicOn)
            {
                // If the requested clip is loaded but not playing, it is resumed. If a different
                // clip is loaded, the requested one is selected and started. If the same clip is
                // already playing, nothing happens, so re-entering a state does not restart its
                // music.
                if ( !audioManager.musicSource.isPlaying && audioManager.musicSource.clip == audioManager.soundSettings.ReturnMusicClip( musicClipName ))
                {
                   audioManager.PauseMusic(false);
                }
                else if (audioManager.musicSource.clip != audioManager.soundSettings.ReturnMusicClip( musicClipName ))
                {
                    audioManager.SelectAndStartMusic( false , musicClipName );
                }
            }
        }

        ////////////////////////////////////////
        /// State Callbacks
        ////////////////////////////////////////
        public virtual void OnStateExit(SceneStates newState)
        {
            
        }

        ////////////////////////////////////////
        /// User Interactions
        ////////////////////////////////////////
        public virtual void PlayerEvents(string eventDescription , params object[] values)
        {
            
        }
        
        public virtual void GenericEvent(string description)
        {
            // The menuEvent field is overwritten on every lookup and holds only the most recent
            // handler found.
            menuEvent = ReturnMenuEventMethod(description);
            
            if (menuEvent != null)
            {
                menuEvent();
            }
        }

        public virtual void ButtonClicked(string description)
        {
            menuEvent = ReturnMenuEventMethod(description);

            if (menuEvent != null)
            {
                menuEvent();
            }
        }

        public virtual void ButtonClickedString(string parameter)
        {
            // The same string is used twice: as the key for the lookup and as the argument passed
            // to the handler it returns.
            menuEventString = ReturnMenuEventStringMethod(parameter);
            
            if (menuEventString != null)
            {
                menuEventString(parameter);
            }
        }

        public virtual void ButtonClickedInt(int parameter)
        {
            menuEventInt = ReturnMenuEventIntMethod(parameter);
            
            if (menuEventInt != null)
            {
                menuEventInt(parameter);
            }
        }
        
        public virtual void InputFieldValueChanged(string description)
        {
            menuEvent = ReturnMenuEventMethod(description);
            
            if (menuEvent != null)
            {
                menuEvent();
            }
        }
        
        public virtual void IndexValueChanged(int index)
        {
            // Index events use the index lookup, which returns a parameterless handler.
            // ButtonClickedInt is different: its handler receives the number.
            menuEvent = ReturnMenuEventIndexMethod(index);
            
            if (menuEvent != null)
            {
                menuEvent();
            }
        }
        
        public void StateArguments( List<object> arguments )
        {
           this.arguments = arguments;
        }

        public virtual void ChangeSceneState(SceneStates sceneState)
        {
            sceneStateManager.ChangeState( sceneState );
        }

        public virtual void LetterButtonClicked(string txt)
        {
            
        }

        public virtual void ToggleChanged(bool value)
        {
            
        }
        
        /// <summary>
        /// Override in scene state required
        /// </summary>
        public virtual void TimeUp()
        {
            
        }

        ////////////////////////////////////////
        /// Buttons
        ////////////////////////////////////////
        public virtual void SetButtonList( List<Button> buttonList )
        {
            // Stores a copy of the list, so later changes to the caller's list do not affect it.
            // ToList throws if the list is null.
            buttons = buttonList.ToList();
        }
        
        public virtual void ActivateButtons( bool enable )
        {
            // If SetButtonList was never called, or an entry has been destroyed or is null, that
            // list or entry is skipped instead of throwing.
            if ( buttons != null )
            {
                foreach (Button button in buttons)
                {
                    if ( button != null )
                    {
                        button.interactable = enable;
                    }
                }
            }
        }

        public virtual void ActivateButton( Button button, bool enable )
        {
            if ( button != null )
            {
                button.interactable = enable;
            }
        }

        ////////////////////////////////////////
        /// Results
        ////////////////////////////////////////
        public virtual void LoginUserResult(TokenInfo tokenInfo)
        {
            
        }
        
        public virtual void GetUserDetailsResult(UserDetails userDetails)
        {
            
        }
        
        public virtual void GetProgressDataResult(ProgressData progressData)
        {
        }

        public virtual void GetUserMetadataResult(UserMetadata userMetadata)
        {
            
        }

        public virtual void GetLevelDataResult(LevelData LevelData)
        {
            
        }

        public virtual void GetOrgSettingsResult(OrgSettings orgSettings)
        {
            
        }
        
        public virtual void PostReportResult(ReportResponse reportResponse)
        {
            
        }
        
        public virtual void GetLessonDataResult(Lesson lesson)
        {
            
        }

        public virtual void GetUserDataJson(UserDataJson userDataJson)
        {
            
        }
        
        public virtual void GetUserAvatarSettings(UserAvatarSettings userAvatarSettings)
        {
            
        }

        public virtual void GetUserClassCode(UserClassCode userClassCode)
        {
            
        }
        
        public virtual void GetLeaderboardDataResult(LeaderboardData leaderboardData)
        {
            
        }
        
        public virtual void StringJsonResult( string json )
        {
            
        }

        public void LoginOnline(bool success)
        {
        }

        public virtual void ConnectionAttempt( System.Action callAction )
        {
            // Hiding and then showing the panel makes Unity deactivate and reactivate it, so its
            // enable handling runs again even if it was already visible.
            ShowConnectingPanel( false );
            
            ShowConnectingPanel( true );

            currentCallAction = callAction;
            
            // When pingBeforeCalls is set, the stored call waits for NetStatusResult. Otherwise it
            // runs at once, and the connecting panel stays up until something else hides it.
            if (commManager.settings.ReturnSelectedServerSet().pingBeforeCalls)
            {
                commManager.NetStatus(this);
            }
            else
            {
                currentCallAction();
            }
        }
        public virtual void NetStatusResult( PingResult pingResult )
        {
            // After a successful ping the connecting panel stays visible while the stored call
            // runs. After a failed ping it is replaced by the network status panel.
            if (pingResult.pingSuccess)
            {
                if (currentCallAction != null)
                {
                    currentCallAction();
                }
                else
                {
                    Debug.LogWarning("Missing call action");
                }
            }
            else
            {
                ShowConnectingPanel( false );
                
                ShowNetworkStatusPanel( true );
            }
        }
        
        public virtual void LogoutPlayer()
        {
            menuEvents.LogoutPlayer();
        }
        
        public virtual void LogoutNetworkButtonClicked()
        {
            ShowNetworkStatusPanel( false );
            
            LogoutPlayer();
        }

        public virtual void RetryNetworkButtonClicked()
        {
            // Both retry buttons go through ConnectionAttempt again, which repeats the same
            // connecting-panel and ping steps.
            ConnectionAttempt(currentCallAction);
        }
        
        public virtual void RetryCallButtonClicked()
        {
            ConnectionAttempt( currentCallAction );
        }

        public virtual void ShowConnectingPanel(bool enable)
        {
            connectingPanel.gameObject.SetActive( enable );
        }

        public virtual void ShowNetworkStatusPanel(bool enable)
        {
            netStatusPanel.Show( enable );

            // Showing the panel also hides the connecting panel and turns both of its buttons back
            // on. Hiding it only calls Show(false).
            if (enable)
            {
                ShowConnectingPanel( false );
                netStatusPanel.retryNetworkButton.interactable = true;
                netStatusPanel.logoutNetworkButton.interactable = true;
            }
        }

        /// <summary>
        /// Called from call action on fail, checks if attempts are more than max attempts
        /// </summary>
        public virtual bool ReachedMaxAttempts()
        {
            // The counter is incremented before the comparison. With a limit of 3, the first three
            // failures return false and the fourth returns true (4 > 3), which logs the player
            // out. Later calls keep returning true while the counter is not reset.
            bool maxReached = ++callAttempts > commManager.settings.ReturnSelectedServerSet().callAttempts;
            
            if (maxReached)
            {
                Debug.LogWarning("Max attempts");

                LogoutPlayer();
            }

            return maxReached;
        }
    }
}
