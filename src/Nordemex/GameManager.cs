/*
 * Game-wide enums, settings flags, per-session flags and the report model.
 */
namespace Template.Nordemex
{
    public enum CompleteCondition { incomplete, complete }

    /// <summary>
    /// A unit's status, also the name of its effect clip
    /// </summary>
    public enum UnitStatus { locked, unlock, completed, completedPerfect }

    [System.Serializable]
    public class GameSettings
    {
        [System.Serializable]
        public class GameManagerSettings
        {
            public bool runAlone;
            public bool useLoginManager;
        }

        public GameManagerSettings gameManagerSettings = new GameManagerSettings();
    }

    public class GameManager
    {
        public class GameSession
        {
            public bool newGame;
            /// <summary>
            /// Starts true for every new GameSession.
            /// </summary>
            public bool perfectLevel = true;
            public bool timeUp;
        }

        public GameSession gameSession = new GameSession();

        public bool isAnimating;

        public Report report = new Report();
    }

    public class Report
    {
        public string completeCondition;
        public int coins;
    }

    public class RootReport
    {
        /// <summary>
        /// Wrapping nests the report under a "report" key when serialized, e.g.
        /// {"report":{"completeCondition":"complete","coins":5}}.
        /// </summary>
        public Report report;

        public RootReport(Report report)
        {
            this.report = report;
        }
    }

    public class Localization { }
    public class ProgressManager { }
    public class StateFlow { }
    public class TaskSelectionUI { }
}
