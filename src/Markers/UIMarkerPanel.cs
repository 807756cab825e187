/*
 * Component on each marker prefab that sets its icon and shows, hides, moves or destroys its own
 * GameObject.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Markers
{
    public class UIMarkerPanel : MonoBehaviour
    {
        [SerializeField] private Image _sprite;

        /// <summary>
        /// Height of the icon rect; UIHudMarkerView uses half of it to keep markers off the screen
        /// edge.
        /// </summary>
        public float Size => _sprite.rectTransform.rect.height;

        public void SetIcon(string icon)
        {
            _sprite.SetSprite(icon);
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
