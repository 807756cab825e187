// Listens to DescriptionClick: shows the simple description of a Standart description at its object, hides it on the next click.
using Acme.Localization.Controllers;
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using InteractableDescription.Views;
using UnityEngine;

namespace InteractableDescription.Controllers
{
    /// <summary>
    /// Toggles the single simple description panel for whichever Standart description is clicked.
    /// </summary>
    public class DescriptionManager
    {
        private readonly SimpleDescription _simple;
        private readonly LocalizationManager _localization;

        public DescriptionManager(DescriptionClick onClick, SimpleDescription simple, LocalizationManager localization)
        {
            _simple = simple;
            _localization = localization;
            onClick.Listen(OnClick);
        }

        private void OnClick(BaseObjectDescription description)
        {
            // Clicks on other description types are ignored.
            if (description.Type != ObjectDescriptionType.Standart) return;

            // Visibility is taken before anything is hidden. A click on the description already
            // shown only hides the panel. A click on another one hides the open panel and shows
            // the new one.
            var visible = description.IsVisible;
            if (_simple.gameObject.activeSelf)
            {
                _simple.Hide();
            }
            if (visible) return;

            description.Show();
            // Texts are looked up under description.Name with the keys "Name" and "Description".
            // The object's transform must be a RectTransform, or the cast throws. The
            // description's Dispose is handed to the panel.
            _simple.Init(_localization.Get(description.Name, "Name"), _localization.Get(description.Name, "Description"),
                (RectTransform) description.transform, description.Dispose);
        }
    }
}
