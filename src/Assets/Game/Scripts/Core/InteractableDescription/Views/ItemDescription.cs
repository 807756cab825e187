/*
 * Item description panel: Init writes the title and body text, stores the target point, clears
 * _moveable and then calls the base Active(), so the panel activates with these values already in
 * place.
 */
using InteractableDescription.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace InteractableDescription.Views
{
    public class ItemDescription : BaseDescription
    {
        [SerializeField] private Text _title;
        [SerializeField] private TMP_Text _text;

        [Header("----- Test ------")] [SerializeField]
        private RectTransform _transform;

        public override DescriptionType Type => DescriptionType.Item;

        public void Init(string title, string text, Vector3 target)
        {
            _title.text = title;
            _text.text = text;
            _target = target; _moveable = false; Active();
        }
    }
}
