/*
 * Screen side of the reward-box window. It hosts the box views, forwards the restart click, and
 * sets animator flags for the restart button and the network state.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GameOver
{
    public class BoxesWindowView : AbstractWindowPrefab
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private Transform _container;
        [SerializeField] private Button _restart;
        [SerializeField] private GameObject _noInternet;

        private Action _onClick;
        
        public void Listen(Action onClick)
        {
            _noInternet.Deactivate();
            _onClick = onClick;
            _restart.ListenClick(OnClick);
        }

        public override void Unlisten()
        {
            _restart.UnlistenAll();
        }

        /// <summary>
        /// Plays the End animation. 1.25 s later it deactivates the window and then calls
        /// onComplete, so the callback runs after the window is gone.
        /// </summary>
        public override void Hide(Action onComplete)
        {
            _animator.SetTrigger("End");
            DOVirtual.DelayedCall(1.25f, () =>
            {
                gameObject.SetActive(false);
                onComplete.Invoke();
            });
        }

        /// <summary>
        /// Each box gets its own empty RectTransform under the container. The wrapper is parented
        /// with worldPositionStays false so it takes the container's layout space, and the prefab
        /// is instantiated inside it.
        /// </summary>
        public BoxView Create(BoxView prefab)
        {
            var imageWrapper = new GameObject().AddComponent<RectTransform>();
            imageWrapper.SetParent(_container, false);
            return Instantiate(prefab, imageWrapper);
        }

        public void AddButton()
        {
            _animator.SetBool("Button", true);
        }

        private void OnClick()
        {
            _onClick.Invoke();
        }

        public void HasInternet()
        {
            _animator.SetBool("Internet", true);
        }

        public void NoInternet()
        {
            _animator.SetBool("Internet", false);
        }
    }
}
