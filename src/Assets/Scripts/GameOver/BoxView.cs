/*
 * Displays one reward box on the game-over screen. Set fills in the icon, amount and video badge,
 * Listen wires the button to report the box index, and the animator shows the open, waiting and
 * locked looks. Set must run before Listen, because the click passes the index stored at that
 * moment.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GameOver
{
    public class BoxView : MonoBehaviour
    {
        [SerializeField] private Image _box;
        [SerializeField] private Image _item;
        [SerializeField] private Image _video;
        [SerializeField] private Image _top;
        [SerializeField] private Image _count;
        [SerializeField] private Button _button;
        [SerializeField] private Text _label;
        [SerializeField] private Animator _animator;
        private int _index = 0;

        private Action _onComplete;

        private bool _active = true;

        /// <summary>
        /// Whether the box needs a rewarded video is read back from the badge that Set shows or
        /// hides.
        /// </summary>
        public bool Video => _video.gameObject.activeSelf;

        public void Set(int index, bool video, string icon, string amount)
        {
            _index = index;
            _top.Deactivate();
            UISupport.SetSprite(_item, icon);

            _label.text = amount;
            _video.gameObject.SetActive(video);
        }

        public void Listen(Action<int> callback, Action onComplete)
        {
            _button.ListenClick(callback, _index);
            _onComplete = onComplete;
        }

        public void Unlisten()
        {
            _button.UnlistenAll();
            _onComplete = null;
        }

        /// <summary>
        /// Plays the open animation and then runs the callback given to Listen, so Listen must have
        /// run first.
        /// </summary>
        public void Open()
        {
            _animator.SetBool("Open", true);
            _onComplete.Invoke();
        }

        public void IsLoading(bool state)
        {
            _animator.SetBool("Wait", state);
        }

        public void Locked()
        {
            _animator.SetTrigger("Locked");
        }
    }
}
