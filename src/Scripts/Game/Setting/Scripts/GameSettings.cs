/*
 * Holds the player's volume, sensitivity, language, vibration and cell-shading choices in one
 * serializable object stored under a single data key. The setters push each value to the audio
 * mixer, the joystick input or the localization service. Setters do not persist anything, so Save
 * must be called. The constructor runs Load, so stored or default values are applied as soon as
 * the object exists.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;
using Acme.Cloud.DataService.Interfaces;
using Setting.ScriptableObject;
using UnityEngine.Audio;
using Acme.Joys;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;

namespace Setting.Models
{
    public class GameSettings
    {
        private readonly IDataService _data;
        private readonly AudioMixer _mixer;
        private readonly JoysPlayer _joys;
        private readonly ILocalizationLanguage _localization;
        private readonly GraphicsSetting _graphicsSetting;

        private InnerSettings _settings;

        public GameSettings(
            IDataService data,
            AudioMixer mixer,
            JoysPlayer joys,
            ILocalizationLanguage localization,
            GraphicsSetting graphicsSetting)
        {
            _data = data;
            _mixer = mixer;
            _joys = joys;
            _localization = localization;
            _graphicsSetting = graphicsSetting;
            Load();
        }

        public float Volume
        {
            get { return _settings.Volume; }
            set
            {
                _settings.Volume = value;
                // Converts the linear volume to decibels as 20·log10(value·2.5), clamped to
                // between −80 and 20. For example, 0.4 gives 0 dB and 1 gives about 8 dB. A value
                // of 0 gives −Infinity, which the clamp turns into −80.
                _mixer.SetFloat("Volume",
                    Mathf.Clamp(
                        Mathf.Log10(value * 2.5f) * 20, -80, 20));
            }
        }

        public float Sensitivity
        {
            get => _settings.Sensitivity;
            set
            {
                _settings.Sensitivity = value;
                _joys.Sensitivity = value;
            }
        }

        public Language Language
        {
            get => (Language)_settings.Language;
            set
            {
                _settings.Language = (int)value;
                _localization.CurrentLanguage = value;
            }
        }

        public bool Vibration => _settings.Vibration;
        public bool Graphics => _settings.CellShader;

        public void Save()
        {
            _data.SetObject("Settings.All", _settings);
            _data.Save();
        }

        public void Load()
        {
            // If nothing is stored under the key, the defaults are used with the language
            // localization currently has.
            _settings = _data.GetObject<InnerSettings>(
                "Settings.All", null);
            if (_settings == null)
            {
                _settings = new InnerSettings
                {
                    Language = (int)_localization.CurrentLanguage
                };
            }

            // Each property is assigned to itself so that its setter runs and applies the loaded
            // value to the mixer, the joystick input and localization.
            Sensitivity = Sensitivity;
            Volume = Volume;
            Language = Language;

            // DOTween applies the volume to the mixer a second time 0.01 seconds after the
            // immediate apply.
            DOVirtual.DelayedCall(0.01f,
                () =>
                {
                    Volume = Volume;
                });

            // A stored save version below 1.2 forces cell shading off. A missing or unparsable
            // version leaves the setting as it is.
            if (float.TryParse(_data.GetString("Save.Version"), out float
                version) && version < 1.2f)
            {
                _settings.CellShader = false;
            }

            _graphicsSetting.SetGraphics(_settings.CellShader);
        }

        public void NextLanguage()
        {
            _localization.NextLanguage();
            // The stored language is read back from localization after it advances, so the stored
            // value follows whatever order localization uses.
            _settings.Language = (int)_localization.CurrentLanguage;
        }

        public bool ToggleVibration()
        {
            // The assignment expression returns the new value, so callers receive the state after
            // the toggle.
            return _settings.Vibration = !_settings.Vibration;
        }

        public bool ToggleGraphics()
        {
            _settings.CellShader = !_settings.CellShader;
            _graphicsSetting.SetGraphics(_settings.CellShader);
            return _settings.CellShader;
        }

        /// <summary>
        /// The device vibrates only when the player has vibration enabled.
        /// </summary>
        public void HandleVibration()
        {
            if (_settings.Vibration)
            {
                Handheld.Vibrate();
            }
        }

        #region InnerClass

        /// <summary>
        /// Marked serializable so the data service can store it. These field defaults apply when a
        /// new instance is created during Load.
        /// </summary>
        [System.Serializable]
        private class InnerSettings
        {
            public int Language;
            public float Volume = 1f;
            public float Sensitivity = 1f;
            public bool Vibration = true;
            public bool CellShader = true;
        }

        #endregion
    }
}
