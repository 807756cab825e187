/*
 * Fires the Animator's Show trigger when the observed QuestStartUid value matches one of the
 * configured Uids, and remembers the match so that re-enabling the object replays the trigger.
 */
using System;
using System.Linq;
using Observer;
using Observer.Interfaces;
using UnityEngine;
using Zenject;

namespace Survival.UIController
{
    [RequireComponent(typeof (Animator))]
    public class AnimatorShow : MonoBehaviour
    {
        private Animator _animator;
        [SerializeField] private string[] Uids;
        [Inject]
        private ObserverManager _observerManager;
        private Observer.Interfaces.IObserver<string> _state;
        private bool _show;

        private void Start()
        {
            _animator = GetComponent<Animator>();

            // The subscription is made in Start, so this component only reacts to updates that
            // happen after it.
            _state = _observerManager.GetObserver<string>("QuestStartUid");
            _state.Update += StateOnUpdate;
        }

        private void StateOnUpdate(string questUid)
        {
            if (Uids.Any(f => f == questUid))
            {
                _show = true;
                _animator.SetTrigger("Show");
            }
            else
            {
                _show = false;
            }
        }

        /// <summary>
        /// Unity calls OnEnable before Start, so on the first enable _show is still false; later
        /// re-enables restore the shown state after a match.
        /// </summary>
        private void OnEnable()
        {
            if (_show)
            {
                _animator.SetTrigger("Show");
            }
        }

    }
}
