/*
 * Forwards UI button clicks to whichever scene state is current, and handles logout.
 */
using UnityEngine;
using Zenject;

namespace Template.Nordemex
{
    /// <summary>
    /// The UI's clicks reach the current scene state through here
    /// </summary>
    public class MenuEvents : MonoBehaviour
    {
        private SceneStateManager sceneStateManager;
        private GameSettings gameSettings;

        [Inject]
        public void Construct(SceneStateManager sceneStateManager, GameSettings gameSettings)
        {
            this.sceneStateManager = sceneStateManager;
            this.gameSettings = gameSettings;
        }

        public void ButtonClicked(string description)
        {
            // The state is looked up at click time, so the state active then receives the click;
            // currentState must not be null.
            sceneStateManager.currentState.ButtonClicked(description);
        }

        public void ButtonClickedString(string parameter)
        {
            sceneStateManager.currentState.ButtonClickedString(parameter);
        }

        public void ButtonClickedInt(int parameter)
        {
            sceneStateManager.currentState.ButtonClickedInt(parameter);
        }

        public void LogoutPlayer()
        {
            // Logout goes to the login state when useLoginManager is set, and to level selection
            // otherwise.
            sceneStateManager.ChangeState(gameSettings.gameManagerSettings.useLoginManager ? SceneStates.login : SceneStates.levelSelection);
        }
    }
}
