/*
 * One quest step row: Set shows the step text and ticks the toggle exactly when the step is done.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace InteractableDescription.Views.Helpers
{
    public class QuestStep : MonoBehaviour
    {
        [SerializeField] private Toggle _toggle;
        [SerializeField] private TMP_Text _text;

        public void Set(string text, bool done)
        {
            _toggle.isOn = done;
            _text.text = text;
        }
    }
}
