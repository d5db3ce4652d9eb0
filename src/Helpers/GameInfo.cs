/*
 * Reads the "Info" text asset from Resources as a flat JSON object of string pairs, once, at
 * construction.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Template.Helpers
{
    public class GameInfo
    {
        public Dictionary<string, string> entries;

        public GameInfo()
        {
            LoadInfoFiles();
        }

        /// <summary>
        /// Reads the entries (version, ...) of the info file in Resources
        /// </summary>
        public void LoadInfoFiles()
        {
            TextAsset infoFile = Resources.Load<TextAsset>("Info");

            // A missing asset leaves entries null, which HasLoaded reports and which makes
            // ReturnEntry return null.
            entries = infoFile != null ? JsonConvert.DeserializeObject<Dictionary<string, string>>(infoFile.text) : null;
        }

        public bool HasLoaded()
        {
            return entries != null;
        }

        public string ReturnEntry(string key)
        {
            // Returns null both when nothing was loaded and when the key is absent.
            return HasLoaded() && entries.TryGetValue(key, out string value) ? value : null;
        }
    }
}
