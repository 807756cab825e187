// A text whose layout rect follows its content; callers only set the text.
using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    public class AutosizeLayoutTextRect : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned in the inspector; the Text property reads and writes it with no null
        /// check.
        /// </summary>
        [SerializeField] private Text _text;

        public string Text
        {
            get => _text.text;
            set => _text.text = value;
        }
    }
}
