/*
 * Loads the task list from the "Content" text asset once, at construction, and looks tasks up by
 * id.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Template.Nordemex
{
    [System.Serializable]
    public class TaskGenericType
    {
        [System.Serializable]
        public class Answer
        {
            public string text;
            public bool correct;
        }

        public int id;
        /// <summary> seconds </summary>
        public int timeLimit;
        public string title;
        public string question;
        public List<Answer> answers = new List<Answer>();
    }

    /// <summary>
    /// The tasks of the content file in Resources
    /// </summary>
    public class ContentManager
    {
        private List<TaskGenericType> tasks;

        public ContentManager()
        {
            // The asset must exist and hold a JSON array of tasks.
            tasks = JsonConvert.DeserializeObject<List<TaskGenericType>>(Resources.Load<TextAsset>("Content").text);
        }

        public TaskGenericType ReturnTaskByTaskId(int id)
        {
            // With duplicate ids the first task wins; an unknown id gives null.
            return tasks.FirstOrDefault(task => task.id == id);
        }
    }
}
