/*
 * Shows the respawn window: the dublon amounts, the respawn buttons, and a tutorial or main layout
 * chosen through animator flags. Hiding plays an End animation before deactivating. A failed
 * button press is answered with a short shake.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GameOver
{
    public class RespawnWindowView : AbstractWindowPrefab
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private Text _dublonPlayer;
        [SerializeField] private Text _dublonRespawn;
        [SerializeField] private UISimpleButton _tutorialButton;
        [SerializeField] private UISimpleButton _respawnByVideo;
        [SerializeField] private UISimpleButton _respawnByDublon;
        [SerializeField] private UISimpleButton _newGame;
        private bool _animationDone;

        public void SetPlayerDublon(int count)
        {
            _dublonPlayer.text = count.ToString();
        }

        public void SetRespawnPrice(int dublon)
        {
            _dublonRespawn.text = dublon.ToString();
        }

        /// <summary>
        /// SetTutorial and SetMain clear the other flag first, so only one layout flag is on.
        /// </summary>
        public void SetTutorial()
        {
            _animator.SetBool("Main", false);
            _animator.SetBool("Tutorial", true);
        }

        public void SetMain()
        {
            _animator.SetBool("Tutorial", false);
            _animator.SetBool("Main", true);
        }

        /// <summary>
        /// Advances the tutorial only after OnAnimationDone has reported that the current step
        /// finished. The flag is then cleared, so presses during the next step's animation are
        /// ignored.
        /// </summary>
        public void SetNextTutorial()
        {
            if (_animationDone)
            {
                _animator.SetTrigger("Next");
                _animationDone = false;
            }
        }

        /// <summary>
        /// Plays no show animation. The listen callback runs 0.5 s later, so the buttons don't
        /// react right away.
        /// </summary>
        public override void Show(Action listen)
        {
            DOVirtual.DelayedCall(0.5f, () => listen.Invoke());
        }

        public override void Hide(Action onComplete)
        {
            _animator.SetTrigger("End");
            DOVirtual.DelayedCall(0.9f, () =>
            {
                gameObject.SetActive(false);
                onComplete.Invoke();
            });
        }

        public void Listen(Action onVideo, Action onDublon, Action onNewGame)
        {
            _respawnByDublon.Listen(onDublon);
            _respawnByVideo.Listen(onVideo);
            _newGame.Listen(onNewGame);
            _tutorialButton.Listen(SetNextTutorial);
        }

        public override void Unlisten()
        {
            _respawnByDublon.Unlisten();
            _respawnByVideo.Unlisten();
            _newGame.Unlisten();
            _tutorialButton.Unlisten();
        }

        public void BlockedDublon()
        {
            // DOKill(true) completes any running tween first, so repeated presses don't stack
            // shakes and each shake starts from the settled position. The shake lasts 0.5 s with a
            // strength of 5.
            _respawnByDublon.transform.DOKill(true);
            _respawnByDublon.transform.DOShakePosition(0.5f,5f);
        }

        public void BlockedVideo()
        {
            _respawnByVideo.transform.DOKill(true);
            _respawnByVideo.transform.DOShakePosition(0.5f,5f);
        }

        public void OnAnimationDone()
        {
            _animationDone = true;
        }

        /// <summary>
        /// The flag goes to the Animator on the dublon text's own object or on its nearest parent
        /// that has one.
        /// </summary>
        public void SetDublonsVisible()
        {
            _dublonPlayer.GetComponentInParent<Animator>().SetBool("IsEnabled", true);
        }
    }
}
