/*
 * HUD quest button that keeps its Animator's Close and Marked flags and its current state across
 * disable and re-enable. Each flag change records the current state's hash and normalized time
 * through SaveState. Update replays them on the first frame after the object becomes active again,
 * or after a save. Show binds a uid and an icon, activates the object and opens the description
 * one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using Acme.Helpers;
using InteractableDescription.Views;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Survival.Widgets
{
    public class UIQuestButton : UISimpleButton, IPointerDownHandler
    {
        [SerializeField]
        private QuestObjectDescription _description;

        [SerializeField]
        private Image _iconSprite;

        [SerializeField]
        private Animator _animator;
        public string Uid { get; private set; }
        private bool _highlight;
        private float _normTime;
        private int _nameHash;
        private bool _visible;
        private bool _saved;
        private bool _close;
        private bool _marked;

        public void Show(string uid, Sprite icon)
        {
            Uid = uid;
            _description.SetName(Uid);
            _iconSprite.sprite = icon;
            Active();
            StartCoroutine(ShowDescription());
        }

        private IEnumerator ShowDescription()
        {
            // Waits one frame after activation before opening the description.
            yield return 0;
            _description.OnPointerDown(null);
        }

        public void Hide()
        {
            Deactivate();
        }

        private void Active()
        {
            gameObject.Activate();
            SetClosed(false);
        }

        private void Deactivate()
        {
            gameObject.Deactivate();
            SetClosed(true);
        }

        public void Highlight()
        {
            SetMarked(true);
            _highlight = true;
        }

        public void Shade()
        {
            _highlight = false;
            SetMarked(false);
        }

        private void SetClosed(bool closed)
        {
            _animator.SetBool("Close", closed);
            _close = closed;
            SaveState();
        }

        private void SetMarked(bool marked)
        {
            _animator.SetBool("Marked", marked);
            _marked = marked;
            SaveState();
        }

        /// <summary>
        /// Runs its body only on the first frame after enabling, because OnDisable clears _visible,
        /// or after SaveState. It then reapplies both bools and resumes the saved state at the
        /// saved normalized time.
        /// </summary>
        private void Update()
        {
            if (_visible && !_saved)
            {
                return;
            }
            _animator.SetBool("Close", _close);
            _animator.SetBool("Marked", _marked);
            _animator.Play(_nameHash, 0, _normTime);
            _saved = false;
            _visible = true;
        }

        private void OnDisable()
        {
            _visible = false;
        }

        /// <summary>
        /// Reads layer 0 right after a bool is set, capturing the state current at that moment for
        /// Update to restore.
        /// </summary>
        private void SaveState()
        {
            _saved = true;
            var info = _animator.GetCurrentAnimatorStateInfo(0);
            _nameHash = info.shortNameHash;
            _normTime = info.normalizedTime;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Pressing the button clears its Marked highlight.
            SetMarked(false);
        }
    }
}
