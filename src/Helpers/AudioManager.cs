/*
 * Plays music, ambient, effect and UI sound on four AudioSources, following the shared
 * SoundSettings. Zenject calls Construct, which takes the SoundSettings from HelpersSettings and
 * applies its volumes. Later volume changes take effect only when UpdateVolumesFromSoundSettings
 * is called again.
 */
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    public class AudioManager : MonoBehaviour
    {
        public AudioSource musicSource;
        public AudioSource ambientSource;
        public AudioSource effectSource;
        public AudioSource uiSource;

        [HideInInspector] public SoundSettings soundSettings;

        [Inject]
        public void Construct(HelpersSettings helpersSettings)
        {
            soundSettings = helpersSettings.soundSettings;

            UpdateVolumesFromSoundSettings();
        }

        public void PlayUIClip(AudioClip audioClip, bool loop)
        {
            if (!soundSettings.effectsOn)
            {
                return;
            }

            // A looping clip replaces whatever the UI source was playing; a one-shot plays over
            // it.
            if (loop)
            {
                uiSource.clip = audioClip;
                uiSource.loop = true;
                uiSource.Play();
            }
            else
            {
                uiSource.PlayOneShot(audioClip);
            }
        }

        public void PlayEffectClip(int index, string clipName)
        {
            // Picks the index-th clip with this name; an unknown name or index gives null and
            // nothing plays.
            AudioClip audioClip = soundSettings.ReturnEffectClip(index, clipName);

            if (soundSettings.effectsOn && audioClip != null)
            {
                effectSource.PlayOneShot(audioClip);
            }
        }

        public void PauseMusic(bool pause)
        {
            if (pause)
            {
                musicSource.Pause();
            }
            else if (soundSettings.musicOn)
            {
                musicSource.UnPause();
            }
        }

        public void SelectAndStartMusic(bool ambient, string clipName)
        {
            AudioSource source = ambient ? ambientSource : musicSource;

            // The clip is assigned and set to loop even when music is off, so the source already
            // holds it; only Play is skipped then.
            source.clip = soundSettings.ReturnMusicClip(clipName);
            source.loop = true;

            if (soundSettings.musicOn)
            {
                source.Play();
            }
        }

        public void SetVolume(AudioSource audioSource, float volume)
        {
            audioSource.volume = volume;
        }

        public void UpdateVolumesFromSoundSettings()
        {
            SetVolume(musicSource, soundSettings.musicVolume);
            SetVolume(ambientSource, soundSettings.ambientVolume);
            SetVolume(effectSource, soundSettings.effectsVolume);
            SetVolume(uiSource, soundSettings.uiVolume);
        }
    }
}
