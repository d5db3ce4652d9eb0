/*
 * Lists the keys SceneStateManager switches between, with none showing that no state has been
 * entered yet, and the calls every state object must answer.
 */
namespace Template.Nordemex
{
    public enum SceneStates { none, init, login, levelSelection, play, table, options, results, collection }

    /// <summary>
    /// What SceneStateManager and MenuEvents call on a scene state
    /// </summary>
    public interface ISceneState
    {
        void OnStateEnter();
        void OnStateExit(SceneStates newState);
        void Update();
        void PlayerEvents(string eventDescription, params object[] values);
        void ButtonClicked(string description);
        void ButtonClickedString(string parameter);
        void ButtonClickedInt(int parameter);
    }
}
