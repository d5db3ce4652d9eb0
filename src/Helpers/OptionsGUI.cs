/*
 * Links the options screen's sound toggles and volume sliders to a SoundSettings object, the
 * AudioManager and the saved settings. Init must supply the SoundSettings before Show(true),
 * because showing copies its values into the controls. While that copy runs, hasInit is false, so
 * the change handlers ignore it. After that, each user change updates SoundSettings, applies it
 * through AudioManager where needed, and saves it through GameSavedSettings.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    public class OptionsGUI : MonoBehaviour
    {
        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
        }

        public Toggle sfxToggle;
        public Toggle musicToggle;
        public Slider sfxSlider;
        public Slider musicSlider;

        public TextMeshProUGUI versionTxt;

        public UnityEvent onClosed;
        public UnityEvent onExit;

        /// <summary>
        /// Gates all four change handlers; it stays false until UpdateUI has finished filling the
        /// controls.
        /// </summary>
        private bool hasInit = false;

        private AudioManager audioManager;
        private SoundSettings soundSettings;
        private MenuManager menuManager;
        private GameInfo gameInfo;
        private GameSavedSettings gameSavedSettings;

        public Settings settings = new Settings();

        [Inject]
        public void Construct(AudioManager audioManager, MenuManager menuManager, GameInfo gameInfo, GameSavedSettings gameSavedSettings)
        {
            this.audioManager = audioManager;
            this.menuManager = menuManager;
            this.gameInfo = gameInfo;
            this.gameSavedSettings = gameSavedSettings;
        }

        public void Init(SoundSettings soundSettings)
        {
            this.soundSettings = soundSettings;
        }

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);

            if (enable)
            {
                UpdateUI();
            }
        }

        private void UpdateUI()
        {
            // Setting isOn or value raises the controls' change events when the value differs.
            // With hasInit false, those calls return without flipping or saving anything.
            hasInit = false;

            SetToggle(musicToggle, soundSettings.musicOn);
            SetToggle(sfxToggle, soundSettings.effectsOn);
            SetSlider(sfxSlider, soundSettings.effectsVolume);
            SetSlider(musicSlider, soundSettings.musicVolume);

            // update all canvases
            Canvas.ForceUpdateCanvases();

            // The version text is refreshed only when the entries collection exists.
            if (gameInfo.entries != null)
            {
                UpdateVersionTxt(gameInfo.entries["version"]);
            }

            hasInit = true;
        }

        public void UpdateVersionTxt(string txt)
        {
            Tools.UpdateText(versionTxt, txt);
        }

        public void SetToggle(Toggle toggle, bool enable)
        {
            if (toggle != null)
            {
                toggle.isOn = enable;
            }
        }

        public void SetSlider(Slider slider, float value)
        {
            if (slider != null)
            {
                slider.value = value;

                if (settings.debugOn)
                {
                    Debug.Log("Set Slider " + slider.gameObject.name + " value: " + value);
                }
            }
        }

        /// <summary>
        /// Flips the stored flag instead of reading the toggle, so it relies on the toggle and
        /// SoundSettings being in step, as UpdateUI leaves them. Only the flag and the saved
        /// setting change; no audio call is made.
        /// </summary>
        public void SfxToggleClicked()
        {
            if (hasInit)
            {
                menuManager.PlayDefaultUIButtonSound();

                // enable / disable sfx
                soundSettings.effectsOn = !soundSettings.effectsOn;

                gameSavedSettings.UpdateSetting(gameSavedSettings.settings.sfxOn, soundSettings.effectsOn);

                if (settings.debugOn)
                {
                    Debug.Log("Sfx Toggle clicked: " + soundSettings.effectsOn);
                }
            }
        }

        /// <summary>
        /// Music is paused when the new state is off and resumed when it is on, then the new state
        /// is saved.
        /// </summary>
        public void MusicToggleClicked()
        {
            if (hasInit)
            {
                menuManager.PlayDefaultUIButtonSound();

                bool on = !soundSettings.musicOn;

                soundSettings.musicOn = on;

                // enable / disable music
                audioManager.PauseMusic(!on);

                gameSavedSettings.UpdateSetting(gameSavedSettings.settings.musicOn, soundSettings.musicOn);

                if (settings.debugOn)
                {
                    Debug.Log("Music Toggle clicked: " + soundSettings.musicOn);
                }
            }
        }

        /// <summary>
        /// One slider drives both music and ambient volume: a value of 0.4 sets both to 0.4. The
        /// volumes applied and saved are read from audioManager.soundSettings rather than the
        /// soundSettings written above. Only the music volume is saved.
        /// </summary>
        public void MusicSliderValueChanged(float value)
        {
            if (hasInit)
            {
                if (settings.debugOn)
                {
                    Debug.Log("Set music volume value: " + value);
                }

                soundSettings.musicVolume = value;
                soundSettings.ambientVolume = value;

                audioManager.SetVolume(audioManager.musicSource, audioManager.soundSettings.musicVolume);
                audioManager.SetVolume(audioManager.ambientSource, audioManager.soundSettings.ambientVolume);

                gameSavedSettings.UpdateSetting(gameSavedSettings.settings.musicVolume, audioManager.soundSettings.musicVolume);
            }
        }

        /// <summary>
        /// Same pattern for effects and UI volume; only the effects volume is saved.
        /// </summary>
        public void SfxSliderValueChanged(float value)
        {
            if (hasInit)
            {
                if (settings.debugOn)
                {
                    Debug.Log("Set sfx volume value: " + value);
                }

                soundSettings.effectsVolume = value;
                soundSettings.uiVolume = value;

                audioManager.SetVolume(audioManager.effectSource, audioManager.soundSettings.effectsVolume);
                audioManager.SetVolume(audioManager.uiSource, audioManager.soundSettings.uiVolume);

                gameSavedSettings.UpdateSetting(gameSavedSettings.settings.sfxVolume, audioManager.soundSettings.effectsVolume);
            }
        }

        /// <summary>
        /// Listeners run before the screen is hidden.
        /// </summary>
        public void CloseButtonClicked()
        {
            if (onClosed != null)
            {
                onClosed.Invoke();
            }

            Show(false);
        }

        /// <summary>
        /// Passing false runs the exit listeners but leaves the screen visible.
        /// </summary>
        public void ExitButtonClicked(bool hidePanel = true)
        {
            if (onExit != null)
            {
                onExit.Invoke();
            }

            if (hidePanel)
            {
                Show(false);
            }
        }
    }
}
