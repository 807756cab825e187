// Fired when an object's description is clicked or asked for.
using InteractableDescription.Views;
using Zenject;

namespace InteractableDescription.Signals
{
    public class DescriptionClick : Signal<BaseObjectDescription, DescriptionClick>
    {
    }
}
