/*
 * Every file sits directly under the persistent data path.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Template.Helpers
{
    /// <summary>
    /// Saves and loads data as JSON files under Application.persistentDataPath
    /// </summary>
    public class SaveUtillity
    {
        public void Save(string fileName, object data)
        {
            // Creates the folder if needed before writing; the write replaces any older file.
            Directory.CreateDirectory(Application.persistentDataPath);

            File.WriteAllText(ReturnPath(fileName), JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        public T Load<T>(string fileName)
        {
            string path = ReturnPath(fileName);

            // A missing file gives default(T), which is null for class types, and throws no
            // exception.
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : default(T);
        }

        public string ReturnPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }
    }
}
