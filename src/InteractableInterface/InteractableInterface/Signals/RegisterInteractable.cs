/*
 * Zenject signal carrying the step groups InteractableManager starts walking when it fires.
 */
using System.Collections.Generic;
using Quests;
using Zenject;

namespace InteractableInterface.Signals
{
    public class RegisterInteractable : Signal<List<SelectSteps>, RegisterInteractable>
    {
        
    }
}
