/*
 * Pause window that binds the settings controls to callbacks and fades itself with canvas-group
 * alpha tweens. Both buttons of the vibration pair share one callback, as do both buttons of the
 * graphics pair. SetVibration and SetGraphics choose which button of each pair is visible, and
 * SetVolume and SetSensivity set the sliders from outside. Show runs the base show and then fades
 * in, while Hide fades out first and calls the base hide only when the fade completes.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using DG.Tweening;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    public class UIPauseView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private Slider _volume;
        [SerializeField] private Slider _sensivity;
        [SerializeField] private UISimpleButton _language;
        [SerializeField] private UISimpleButton _vibrationOn;
        [SerializeField] private UISimpleButton _vibrationOff;
        [SerializeField] private UISimpleButton _graphicsOn;
        [SerializeField] private UISimpleButton _graphicsOff;

        public void Listen(Action onClose, Action<float> onVolume, Action<float> onSensivity, Action onLanguage, Action onVibrate, Action onGraphics)
        {
            _close.Listen(onClose);

            _volume.ListenChange(onVolume);
            _sensivity.ListenChange(onSensivity);
            
            _language.Listen(onLanguage);
            // Both buttons of the pair invoke the same action, so the callback receives no on/off
            // state and has to toggle.
            _vibrationOff.Listen(onVibrate);
            _vibrationOn.Listen(onVibrate);

            _graphicsOn.Listen(onGraphics);
            _graphicsOff.Listen(onGraphics);
        }

        public void SetVibration(bool vibrate)
        {
            if (vibrate)
            {
                _vibrationOn.gameObject.SetActive(true);
                _vibrationOff.gameObject.SetActive(false);
            }
            else
            {
                _vibrationOn.gameObject.SetActive(false);
                _vibrationOff.gameObject.SetActive(true);
            }
        }

        public void SetGraphics(bool cellShader)
        {
            if (cellShader)
            {
                _graphicsOn.gameObject.SetActive(true);
                _graphicsOff.gameObject.SetActive(false);
            }
            else
            {
                _graphicsOn.gameObject.SetActive(false);
                _graphicsOff.gameObject.SetActive(true);
            }
        }

        public override void Show(Action listen)
        {
            base.Show(listen);

            var self = GetComponent<CanvasGroup>();

            // The window starts almost transparent and tweens to 0.75 over 0.35 s, while nested
            // canvas groups are set fully opaque.
            self.alpha = 0.1f;
            self.DoAlpha(0.75f, 0.35f);

            var children = GetComponentsInChildren<CanvasGroup>();

            foreach (var child in children)
            {
                if (child == self) continue;
                child.alpha = 1;
            }
        }

        public override void Hide(Action onComplete)
        {
            var self = GetComponent<CanvasGroup>();

            // base.Hide runs in the tween's completion callback, so the window stays until the 0.2
            // s fade ends; nested groups fade from 0.75 to 0 at the same time.
            self.DoAlpha(0f, 0.2f).OnComplete(() => base.Hide(onComplete));
            var children = GetComponentsInChildren<CanvasGroup>();

            foreach (var child in children)
            {
                if (child == self) continue;
                child.alpha = 0.75f;
                child.DoAlpha(0f, 0.2f);
            }
        }

        public override void Unlisten()
        {
            _close.Unlisten();

            _volume.UnlistenAll();
            _sensivity.UnlistenAll();
            _language.Unlisten();
            _vibrationOff.Unlisten();
            _vibrationOn.Unlisten();

            _graphicsOn.Unlisten();
            _graphicsOff.Unlisten();
        }

        public void SetSensivity(float value)
        {
            _sensivity.value = value;
        }

        public void SetVolume(float value)
        {
            _volume.value = value;
        }
    }
}
