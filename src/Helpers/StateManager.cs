/*
 * Game state and reward enums, plus a holder for the current GameState.
 */
namespace Template.Helpers
{
    public enum GameState { none, menu, inGame, paused, results }

    public enum RewardType { score, coins, gems, life, powerUp }

    public enum CollectibleType { Coin, Gem, PowerUp }

    [System.Serializable]
    public class RewardSet
    {
        public int score;
        public int coins;
        public int gems;
    }

    /// <summary>
    /// Holds the game's current state
    /// </summary>
    public class StateManager
    {
        public GameState gameState;

        /// <summary>
        /// Overwrites the state without checking the previous one, so any transition is allowed.
        /// </summary>
        public void SwitchState(GameState newState)
        {
            gameState = newState;
        }
    }
}
