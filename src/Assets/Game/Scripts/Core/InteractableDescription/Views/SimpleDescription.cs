/*
 * Titled description panel with auto-sized text, placed at the world position a given
 * RectTransform has when Init runs, with an optional callback run after hiding.
 */
using System;
using InteractableDescription.Enums;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace InteractableDescription.Views
{
    public class SimpleDescription : BaseDescription
    {
        [SerializeField] private Text _title;
        [SerializeField] private AutosizeLayoutTextRect _text;
        public override DescriptionType Type => DescriptionType.Simple;
        private Coroutine _routine;
        private bool _movable;
        private Action _onHide = () => { };

        public void Init(string title, string text, RectTransform target, Action onHide = null, bool moveable = false)
        {
            _title.text = title;
            _text.Text = text;
            // Passing no onHide replaces the default no-op with null, which Hide tolerates through
            // its null-conditional call.
            _onHide = onHide;
            // Only the position at Init time is copied, because Vector3 is a value type; later
            // moves of target are not followed.
            _target = target.position;
            _moveable = moveable;
            Active();
        }

        public override void Hide()
        {
            base.Hide();
            _onHide?.Invoke();
        }
    }


}
