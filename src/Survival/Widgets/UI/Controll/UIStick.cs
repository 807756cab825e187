// The move stick: a touchpad that also reports the first touch on it (the tutorial's move step).
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll
{
	public class UIStick : UITouchpad, IPointerDownHandler
	{
		/// <summary>
		/// Reports the touch at pointer down, before any drag begins.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			OnTouch?.Invoke();
		}
	}
}
