/*
 * Holds the level units from the settings file, injected by Zenject.
 */
using System.Collections.Generic;
using Zenject;

namespace Template.Nordemex
{
    public class LevelManager
    {
        [System.Serializable]
        public class Settings
        {
            public int specialCategoryId;
            /// <summary>
            /// SceneStateLevelSelection indexes this list with the clicked button's int.
            /// </summary>
            public List<Unit> units = new List<Unit>();
        }

        public Settings settings;

        [Inject]
        public LevelManager(Settings settings)
        {
            this.settings = settings;
        }
    }

    [System.Serializable]
    public class Unit
    {
        [System.Serializable]
        public class Settings
        {
            public string name;
            public int categoryId;
            /// <summary>
            /// Matched against LessonProgress.lessonId to find the user's saved progress.
            /// </summary>
            public int lessonId;
        }

        public Settings settings = new Settings();
    }
}
