/*
 * Keeps one state object per SceneStates key, filled by Zenject through Construct, and forwards
 * Unity's per-frame Update and player events to whichever state is current. Start enters init.
 * ChangeState calls OnStateExit on the old state with the new key before switching, then
 * OnStateEnter on the new one, so both sides see the transition. The play and table keys share one
 * SceneStatePlay object.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Template.Nordemex
{
    /// <summary>
    /// Holds the scene states, starts in init and hands events and frames to the current state
    /// </summary>
    public class SceneStateManager : MonoBehaviour
    {
        public SceneStates currentSceneState = SceneStates.none;
        public ISceneState currentState;

        private Dictionary<SceneStates, ISceneState> sceneStates;

        [Inject]
        public void Construct(SceneStateInit sceneStateInit, SceneStateLevelSelection sceneStateLevelSelection, SceneStatePlay sceneStatePlay, SceneStateOptions sceneStateOptions, SceneStateResults sceneStateResults)
        {
            // Keys missing from this map (none, login, collection) make ChangeState log a warning
            // and leave the current state unchanged.
            sceneStates = new Dictionary<SceneStates, ISceneState>
            {
                { SceneStates.init, sceneStateInit },
                { SceneStates.levelSelection, sceneStateLevelSelection },
                { SceneStates.play, sceneStatePlay },
                { SceneStates.table, sceneStatePlay },
                { SceneStates.options, sceneStateOptions },
                { SceneStates.results, sceneStateResults }
            };
        }

        private void Start()
        {
            ChangeState(SceneStates.init);
        }

        private void Update()
        {
            currentState?.Update();
        }

        public void ChangeState(SceneStates newState)
        {
            if (!sceneStates.TryGetValue(newState, out ISceneState sceneState))
            {
                Debug.LogWarning("SceneState " + newState + " not found");
                return;
            }

            // This is null on the first change, made from Start, so only the new state runs its
            // enter step.
            currentState?.OnStateExit(newState);

            currentSceneState = newState;
            currentState = sceneState;

            currentState.OnStateEnter();
        }

        public void PlayerEvents(string eventDescription, params object[] values)
        {
            currentState.PlayerEvents(eventDescription, values);
        }
    }
}
