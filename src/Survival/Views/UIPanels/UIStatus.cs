/*
 * Status icon that names its description "Status." plus its uid and shows or hides through
 * animator triggers, ignoring a call that asks for the state it already has. Show activates the
 * object before triggering; Hide only triggers, and OnAnimationDone deactivates the object.
 */
using InteractableDescription.Views;
using UnityEngine;

namespace Survival.Views.UIPanels
{
    [RequireComponent(typeof(ObjectDescription))]
    public class UIStatus : MonoBehaviour
    {
        [SerializeField] private string _uid;
        [SerializeField] private Animator _animator;

        private bool _isVisible;

        public string Uid => _uid;

        private void Awake()
        {
            var descr = GetComponent<ObjectDescription>();
            descr.SetName($"Status.{Uid}");
        }

        private void OnEnable()
        {
            // When the object is enabled again, a trigger matching the remembered state puts the
            // animator back in that state.
            _animator.SetTrigger(_isVisible ? "SetShow" : "SetHide");
        }

        public void Show()
        {
            if (_isVisible) return;

            gameObject.SetActive(true);
            _isVisible = true;

            _animator.SetTrigger("Show");
        }

        public void Hide()
        {
            if(!_isVisible) return;

            _isVisible = false;
            _animator.SetTrigger("Hide");
        }

        public void OnAnimationDone()
        {
            gameObject.SetActive(false);
        }
    }
}
