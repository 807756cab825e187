/*
 * Main HUD panel that wires both joysticks to the player's look and move axes, binds the HUD
 * buttons, and drives the first tutorial steps from the first touches. Listen rebinds everything
 * on each call, but it fetches the touchpads and starts the tutorial only while LookTouchpad is
 * still null. The first move touch reports "Move" two seconds later. The first look touch reports
 * "Look" if the tutorial has started, subscribing OnLookDone once so it can unsubscribe
 * afterwards. Other methods toggle the backpack button, stop movement when the screen leaves the
 * HUD, and update dublon, power and action visuals.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Interfaces;
using Acme.Joys;
using DG.Tweening;
using Other.UISupport;
using Survival.Signals;
using Survival.Views.PrimitiveView;
using Survival.Views.PrimitiveView.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Survival.Windows;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIView
{
    public class UIHudControlsPanel : AbstractPanel
    {
        [SerializeField] private GameObject _joystickLook;
        [SerializeField] private GameObject _joystickMove;
        [SerializeField] private UISimpleButton _pauseButton;
        [SerializeField] private UISimpleButton _mapButton;
        [SerializeField] private UISimpleButton _backpackButton;
        [SerializeField] private UISimpleButton _craftingButton;
        [SerializeField] private UISimpleButton _actionButton;
        [SerializeField] private Image _actionImage;
        [SerializeField] private UIProgressBarHideable _power;
        [SerializeField] private UITutorialView _tutorialView;

        [Inject] private TutorialStepDone _stepDone;

        public UITouchpad LookTouchpad { get; private set; }
        public UIStick MoveTouchpad { get; private set; }

        [Header("----- Dublon -----")]
        [SerializeField] private Text _dublonTime;
        [SerializeField] private UISimpleButton _buttonDubli;
        [SerializeField] private Animator _animDublonDescr;
        [SerializeField] private SplashView _itemAdd;

        /// <summary>
        /// Kept so OnHideBelt can bind the backpack button again after unbinding it.
        /// </summary>
        private Action _onBackpack;
        
        private ScreenState _opened;
        private bool _listenStep;

        private void ListenTutorial()
        {   
            MoveTouchpad.OnTouch += OnTouchMove;
            // Look assigns its handler while move adds one with +=, so the look handler replaces
            // any other; OnTouchLook clears it after the first touch.
            LookTouchpad.OnTouch = OnTouchLook;

            _tutorialView.Listen();

            _tutorialView.StartTutorial();
        }

        private void OnTouchLook()
        {
            LookTouchpad.OnTouch = null;

            // _listenStep prevents subscribing OnLookDone twice; OnLookDone unsubscribes once
            // "Look" arrives and resets the flag.
            if (!_listenStep)
            {
                _stepDone.Listen(OnLookDone);
                _listenStep = true;
            }

            // The step fires only if the tutorial has started; otherwise the subscription stays
            // until a later "Look" arrives.
            if (UITutorialView.IsStart)
                _stepDone.Fire("Look");
        }

        private void OnLookDone(string step)
        {
            if (step == "Look" && _listenStep)
            {
                _stepDone.Unlisten(OnLookDone);
                _listenStep = false;
            }
        }

        private void OnTouchMove()
        {
            MoveTouchpad.OnTouch -= OnTouchMove;

            // A DOTween delayed call stops movement and reports the step two seconds after the
            // first move touch.
            DOVirtual.DelayedCall(2, () =>
            {
                MoveTouchpad.StopMove();
                _stepDone.Fire("Move");
            });
        }

        public void Listen(JoysPlayer player, Action pause, Action map, Action backpack, Action crafting, Action action, Action<bool, UnityEngine.EventSystems.PointerEventData> press, Action dubli)
        {
            // Each joystick's horizontal axis goes to yaw or sideways, and its vertical axis goes
            // to pitch or straight.
            _joystickLook.GetComponent<IJoypad>().Listen(x => player.Yaw.Value = x, y => player.Pitch.Value = y);
            _joystickMove.GetComponent<IJoypad>().Listen(x => player.Sideways.Value = x, y => player.Straight.Value = y);
            _pauseButton.Listen(pause);
            _mapButton.Listen(map);
            _onBackpack = backpack;
            _backpackButton.Listen(backpack);
            _craftingButton.Listen(crafting);
            _actionButton.Listen(action);
            _actionButton.OnPress = press;
            _buttonDubli.Listen(dubli);
            // A non-null LookTouchpad means an earlier call already set up the touchpads and
            // tutorial, so later calls only rebind.
            if (LookTouchpad != null)
                return;
            LookTouchpad = _joystickLook.GetComponent<UITouchpad>();
            MoveTouchpad = _joystickMove.GetComponent<UIStick>();
            ListenTutorial();
        }

        /// <summary>
        /// Depends on Listen having run at least once, because it uses the touchpads fetched there.
        /// </summary>
        public override void Unlisten()
        {
            LookTouchpad.StopMove();
            MoveTouchpad.StopMove();

            _joystickLook.GetComponent<IJoypad>().Unlisten();
            _joystickMove.GetComponent<IJoypad>().Unlisten();

            _actionButton.Unlisten();
            _pauseButton.Unlisten();
            _mapButton.Unlisten();
            _backpackButton.Unlisten();
            _craftingButton.Unlisten();
            _buttonDubli.Unlisten();
        }

        public void SetDublonButton(bool active)
        {
            _buttonDubli.gameObject.SetActive(active);
            // Making it the first sibling puts it first in its parent's layout and draw order.
            _buttonDubli.transform.SetAsFirstSibling();
        }

        public void SetPower(float amount)
        {
            // Values outside 0–1 are clamped, so 1.3 shows a full bar.
            _power.Set(Mathf.Clamp(amount, 0, 1));
        }

        public void SetAction(string icon)
        {
            _actionImage.sprite = UISupport.GetSprite(icon);
        }

        public void OnHideBelt(bool isBeltHide)
        {
            if (!isBeltHide)
            {
                _backpackButton.Listen(_onBackpack);
            }
            else
            {
                _backpackButton.Unlisten();
            }
        }

        public void OnScreenStateChange(ScreenState state)
        {
            _opened = state;

            // Leaving the HUD stops the move stick, so movement input does not continue while
            // another screen is open.
            if (_opened != ScreenState.Hud)
            {
                MoveTouchpad.StopMove();
            }
        }

        public void DublonClose()
        {
            // DOKill(true) completes the running tweens, leaving the button at their end position
            // before the new 0.2 s shake starts.
            _buttonDubli.transform.DOKill(true);
            _buttonDubli.transform.DOShakePosition(0.2f, 1, 10, 90, false, true);
        }

        public void SetDublonTime(string time)
        {
            _dublonTime.text = time;
        }

        public void ShowItemGet(ItemAdd item)
        {
            _itemAdd.ShowItemGet(item);
        }

        public void ShowDublonDescription()
        {
            _animDublonDescr.SetTrigger("Show");
        }
    }
}
