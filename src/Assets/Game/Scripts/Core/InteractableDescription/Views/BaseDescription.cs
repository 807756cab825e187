// Base of the description popups: shown at a screen point (_target), kept inside the screen, hidden on demand.
using InteractableDescription.Enums;
using UnityEngine;

namespace InteractableDescription.Views
{
    public abstract class BaseDescription : MonoBehaviour
    {
        protected Vector3 _target;
        protected bool _moveable;

        public abstract DescriptionType Type { get; }

        protected void Active()
        {
            gameObject.SetActive(true);
            transform.position = new Vector3(Mathf.Clamp(_target.x, 0, Screen.width), Mathf.Clamp(_target.y, 0, Screen.height), 0);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
