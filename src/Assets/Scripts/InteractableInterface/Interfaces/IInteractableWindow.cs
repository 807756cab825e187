/*
 * Declares a window with a uid and an active flag. A single parameterless update action is
 * registered with Listen and released with Unlisten.
 */
using System;

namespace InteractableInterface.Interfaces
{
    public interface IInteractableWindow
    {
        string WindowUid { get; }
        bool IsActive { get; }
        void Listen(Action onUpdate);
        void Unlisten();
    }
}
