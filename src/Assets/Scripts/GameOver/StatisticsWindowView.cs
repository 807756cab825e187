/*
 * Shows the three statistics and the death heading, forwards the Next click, and hides with an
 * animation.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GameOver
{
    public class StatisticsWindowView : AbstractWindowPrefab
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private Text _heading;
        [SerializeField] private Text _gameTime;
        [SerializeField] private Text _sharkKills;
        [SerializeField] private Text _resource;
        [SerializeField] private Button _next;

        public void SetHeading(string text)
        {
            _heading.text = text;
        }

        /// <summary>
        /// Expects at least three values, in the order game time, shark kills, collected resources.
        /// A shorter array throws.
        /// </summary>
        public void Show(long[] statistic)
        {
            _gameTime.text = statistic[0].ToString();
            _sharkKills.text = statistic[1].ToString();
            _resource.text = statistic[2].ToString();
        }

        /// <summary>
        /// The Hide flag starts the animation. 0.5 s later the window is deactivated and onComplete
        /// runs.
        /// </summary>
        public override void Hide(Action onComplete)
        {
            _animator.SetBool("Hide", true);
            DOVirtual.DelayedCall(0.5f, () =>
            {
                gameObject.SetActive(false);
                onComplete.Invoke();
            });
        }

        public void Listen(Action onNext)
        {
            _next.ListenClick(onNext);
        }

        /// <summary>
        /// Removes every click listener on Next, not only the one added by Listen.
        /// </summary>
        public override void Unlisten()
        {
            _next.UnlistenAll();
        }
    }
}
