/*
 * Keeps the player's sound settings as named bools and floats, stored as JSON through
 * SaveUtillity. Start-up needs this order: load the file, call InitDefaultSettings if that gave
 * null or UpdateDefaultAudioSettings otherwise, then call UpdateSoundSettings to copy the values
 * into a SoundSettings. Skipping the middle step leaves keys missing, and UpdateSoundSettings then
 * throws KeyNotFoundException.
 */
using System.Collections.Generic;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    /// The player's game settings (sound) saved in the default file
    /// </summary>
    public class GameSavedSettings
    {
        [System.Serializable]
        public class Settings
        {
            /// <summary>
            /// The key strings below are the dictionary keys in the saved file. If one is renamed,
            /// an older file's value is no longer found and the default from SoundSettings takes
            /// its place.
            /// </summary>
            public string fileName = "GameSettings.json";

            public string sfxOn = "sfxOn";
            public string musicOn = "musicOn";
            public string sfxVolume = "sfxVolume";
            public string musicVolume = "musicVolume";
        }

        public class SettingsDictionaries
        {
            public Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
        }

        public Settings settings = new Settings();

        public SettingsDictionaries settingsDictionaries;

        private SaveUtillity saveUtillity;

        [Inject]
        public GameSavedSettings(SaveUtillity saveUtillity)
        {
            this.saveUtillity = saveUtillity;
        }

        public void UpdateSetting(string settingName, bool value)
        {
            (settingsDictionaries ??= new SettingsDictionaries()).bools[settingName] = value;
        }

        public void UpdateSetting(string settingName, float value)
        {
            (settingsDictionaries ??= new SettingsDictionaries()).floats[settingName] = value;
        }

        public void LoadSettingsFromDefaultFile()
        {
            // When no file exists, Load returns null and settingsDictionaries becomes null.
            settingsDictionaries = saveUtillity.Load<SettingsDictionaries>(settings.fileName);
        }

        public void SaveSettingsToDefaultFile()
        {
            saveUtillity.Save(settings.fileName, settingsDictionaries);
        }

        public void InitDefaultSettings(SoundSettings soundSettings)
        {
            settingsDictionaries = new SettingsDictionaries();

            UpdateDefaultAudioSettings(soundSettings);
        }

        /// <summary>
        /// Adds the audio settings that the saved settings lack
        /// </summary>
        public void UpdateDefaultAudioSettings(SoundSettings soundSettings)
        {
            // TryAdd keeps any value already saved. For example, a file holding only sfxOn false
            // keeps it false and gains musicOn and both volumes from soundSettings.
            settingsDictionaries.bools.TryAdd(settings.sfxOn, soundSettings.effectsOn);
            settingsDictionaries.bools.TryAdd(settings.musicOn, soundSettings.musicOn);
            settingsDictionaries.floats.TryAdd(settings.sfxVolume, soundSettings.effectsVolume);
            settingsDictionaries.floats.TryAdd(settings.musicVolume, soundSettings.musicVolume);
        }

        /// <summary>
        /// Applies the saved settings to the sound settings
        /// </summary>
        public void UpdateSoundSettings(SoundSettings soundSettings)
        {
            soundSettings.effectsOn = settingsDictionaries.bools[settings.sfxOn];
            soundSettings.musicOn = settingsDictionaries.bools[settings.musicOn];
            // One saved effects volume drives both the effects and UI volumes, and one saved music
            // volume drives both the music and ambient volumes.
            soundSettings.effectsVolume = soundSettings.uiVolume = settingsDictionaries.floats[settings.sfxVolume];
            soundSettings.musicVolume = soundSettings.ambientVolume = settingsDictionaries.floats[settings.musicVolume];
        }
    }
}
