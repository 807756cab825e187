/*
 * Payload-free Zenject signal on which InteractableManager rebuilds its window tree and keeps its
 * highlights.
 */
using Zenject;

namespace InteractableInterface.Signals
{
    public class UpdateInterfaceTree : Signal<UpdateInterfaceTree>
    {
        
    }
}
