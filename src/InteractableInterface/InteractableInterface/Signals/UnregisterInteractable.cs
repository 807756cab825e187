/*
 * Payload-free Zenject signal on which InteractableManager clears its steps and highlights.
 */
using Zenject;

namespace InteractableInterface.Signals
{
    public class UnregisterInteractable : Signal<UnregisterInteractable>
    {
        
    }
}
