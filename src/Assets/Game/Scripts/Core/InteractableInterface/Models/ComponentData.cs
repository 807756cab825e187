/*
 * Pairs an interactable component with its RectTransform; building it stamps the owning window's
 * path onto the component and subscribes the press callback, which WindowData.Unlisten later
 * releases.
 */
using InteractableInterface.Interfaces;
using UnityEngine;

namespace InteractableInterface.Models
{
    public class ComponentData
    {
        public readonly IInteractableComponent IComponent;
        public readonly RectTransform Transform;

        public ComponentData(IInteractableComponent iComponent, RectTransform thisTransform, string parentPath, System.Action<string, string> onPress)
        {
            IComponent = iComponent;
            Transform = thisTransform;

            iComponent.Path = parentPath;
            iComponent.Listen(onPress);
        }
    }
}
