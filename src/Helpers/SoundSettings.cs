/*
 * Serializable sound and timer settings with name-based clip lookups; HelpersSettings groups them
 * as one section of the settings JSON.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Template.Helpers
{
    [System.Serializable]
    public class HelpersSettings
    {
        public SoundSettings soundSettings = new SoundSettings();
        public TimerSettings timerSettings = new TimerSettings();
    }

    [System.Serializable]
    public class TimerSettings
    {
        public bool timerOn = true;
    }

    [System.Serializable]
    public class SoundSettings
    {
        public bool musicOn = true;
        public bool effectsOn = true;

        public float musicVolume = 1f;
        public float effectsVolume = 1f;
        public float ambientVolume = 1f;
        public float uiVolume = 1f;

        public List<AudioClip> musicClips = new List<AudioClip>();
        public List<AudioClip> effectClips = new List<AudioClip>();

        public AudioClip ReturnMusicClip(string clipName)
        {
            // Returns the first clip with exactly this name, or null.
            return musicClips.FirstOrDefault(clip => clip.name == clipName);
        }

        /// <summary>
        /// Returns the variant at index of the effect clips with that name
        /// </summary>
        public AudioClip ReturnEffectClip(int index, string clipName)
        {
            // Matches keep their list order before the index is applied. For example, clips hit,
            // miss, hit with ("hit", 1) give the second hit, and index 2 gives null.
            return effectClips.Where(clip => clip.name == clipName).ElementAtOrDefault(index);
        }
    }
}
