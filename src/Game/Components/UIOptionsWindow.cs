/*
 * Options window with live preview and rollback. Show takes a string snapshot of every option from
 * OptionsManager and copies the current values into the controls. Moving a volume slider writes to
 * OptionsManager at once, and releasing it plays a test sound at that volume. Apply writes all
 * controls and saves. Discard restores the snapshot. Both hide the window, and Hide pops one
 * InputService context, the one that ShowInGame pushes.
 */
using System;
using Game.Classes;
using Game.Services;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace Game.Components
{
    public class UIOptionsWindow : BaseWindow
    {


        public static UIOptionsWindow instance;

        /// <summary>
        /// Snapshot filled by StoreDefaults, one string per option in GetPossibleOptions order;
        /// RestoreDefaults reads it back by index.
        /// </summary>
        public string[] defaults;

        public SoundSlider musicSlider;

        public SoundSlider sfxSlider;

        public Toggle fullscreenToggle;

        public Toggle tutorialToggle;

        public Toggle soundToggle;

        public Toggle systemCursorToggle;

        public override void Awake()
        {
            // Set before base.Awake so the instance is available even during base initialisation.
            instance = this;
            base.Awake();
            musicSlider.onValueChanged.AddListener(OnMusicSliderChanged);
            sfxSlider.onValueChanged.AddListener(OnSfxSliderChanged);
            fullscreenToggle.onValueChanged.AddListener(OnFullscreenToggleChanged);
            tutorialToggle.onValueChanged.AddListener(OnTutorialToggleChanged);
            soundToggle.onValueChanged.AddListener(OnSoundToggleChanged);
            systemCursorToggle.onValueChanged.AddListener(OnSystemCursorToggleChanged);

            sfxSlider.OnPointerUpCallback.AddListener(this.OnSFXPointerUp);
            musicSlider.OnPointerUpCallback.AddListener(this.OnMusicPointerUp);
            
            // Deactivated only after the listeners are attached, so they are in place on the first
            // Show.
            gameObject.SetActive(false);
        }
        public void OnSFXPointerUp()
        {
            SoundManager.GetInstance().PlayTestSound(this.sfxSlider.value);
        }

        public void OnMusicPointerUp()
        {
            SoundManager.GetInstance().PlayTestSound(this.musicSlider.value);
        }
        public override void Show()
        {
            base.Show();

            // The snapshot is taken before UpdateStates moves the controls, so it holds the values
            // from before the window opened.
            StoreDefaults();
            UpdateStates();
        }

        public void ShowInGame()
        {
            var inputService =uFrame.Kernel.uFrameKernel.Container.Resolve<InputService>();
            inputService.Push("options");
            Show();
        }

        public override void Hide()
        {
            base.Hide();

            if (uFrame.Kernel.uFrameKernel.Container != null)
            {
                var inputService = uFrame.Kernel.uFrameKernel.Container.Resolve<InputService>();
                if (inputService != null)
                    inputService.Pop();
            }
        }

        public void StoreDefaults()
        {
            var options = OptionsManager.GetPossibleOptions();
            defaults = new string[options.Length];
            for (int i = 0; i < options.Length; i++)
            {
                defaults[i] = options[i].GetCurrentValue();
            }
        }

        public void RestoreDefaults()
        {
            var options = OptionsManager.GetPossibleOptions();

            // Assumes the option list has the same length as at the last StoreDefaults; a longer
            // list would index past `defaults`.
            for (int i = 0; i < options.Length; i++)
            {
                options[i].SetValue(defaults[i]);
            }
        }

        public void UpdateStates()
        {
            soundToggle.isOn = OptionsManager.SoundEnabled;
            musicSlider.value = OptionsManager.MusicVolume;
            sfxSlider.value = OptionsManager.SFXVolume;
            fullscreenToggle.isOn = OptionsManager.Fullscreen;
            tutorialToggle.isOn = OptionsManager.Tutorial;
            systemCursorToggle.isOn = OptionsManager.SystemCursor;
        }

        public void Apply()
        {
            SoundManager.GetInstance().PlaySound("assign", false);
            // Commits every control, even those already written live, then hides and saves.
            OptionsManager.MusicVolume = musicSlider.value;
            OptionsManager.SFXVolume = sfxSlider.value;
            OptionsManager.Fullscreen = fullscreenToggle.isOn;
            OptionsManager.Tutorial = tutorialToggle.isOn;
            OptionsManager.SoundEnabled = soundToggle.isOn;
            OptionsManager.SystemCursor = systemCursorToggle.isOn;
            Hide();
            OptionsManager.SaveOptions();
        }

        public void Discard()
        {
            SoundManager.GetInstance().PlaySound("assign", false);
            // Undoes the live slider changes by writing back the strings captured when the window
            // opened.
            RestoreDefaults();
            Hide();
        }

        public void OnMusicSliderChanged(float val)
        {
            // Volume takes effect at once during dragging; the sound toggle's current state is
            // also pushed so that the preview follows it.
            OptionsManager.MusicVolume = val;
            OptionsManager.SoundEnabled = soundToggle.isOn;
        }

        public void OnSfxSliderChanged(float val)
        {
            OptionsManager.SFXVolume = val;
            OptionsManager.SoundEnabled = soundToggle.isOn;
        }

        public void OnFullscreenToggleChanged(bool val)
        {
            // The toggles only play a click here; their values reach OptionsManager only through
            // Apply.
            SoundManager.GetInstance().PlaySound("assign", false);
        }

        public void OnTutorialToggleChanged(bool val)
        {
            SoundManager.GetInstance().PlaySound("assign", false);
        }

        public void OnSoundToggleChanged(bool val)
        {
            SoundManager.GetInstance().PlaySound("assign", false);
        }

        public void OnSystemCursorToggleChanged(bool val)
        {
            SoundManager.GetInstance().PlaySound("assign", false);
        }
    }
}
