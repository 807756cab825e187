/*
 * Declares a selectable UI element that is identified by a uid and a settable path. A handler that
 * takes two strings is registered with Listen, and Unlisten takes no argument. Select and Deselect
 * sit alongside a writable IsSelected flag.
 */
using System;

namespace InteractableInterface.Interfaces
{
    public interface IInteractableComponent
    {
        string ComponentUid { get; }
        string Path { get; set; }
        bool IsCustomizedSelect { get; }
        bool IsSelected { get; set; }
        void Listen(Action<string, string> onPress);
        void Unlisten();
        void Select();
        void Deselect();
    }
}
