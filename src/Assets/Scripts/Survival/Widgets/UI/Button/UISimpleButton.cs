// A plain button: its UI Button's click calls the listener; press and release on it go to OnPress (the HUD action button).
using System;
using Acme.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Button
{
	[RequireComponent(typeof(UnityEngine.UI.Button))]
	public class UISimpleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public Action<bool, PointerEventData> OnPress;

		public void Listen(Action onClick)
		{
			Unlisten();
			GetComponent<UnityEngine.UI.Button>().ListenClick(onClick);
		}

		public void Unlisten()
		{
			GetComponent<UnityEngine.UI.Button>().UnlistenAll();
			OnPress = null;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			OnPress?.Invoke(true, eventData);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			OnPress?.Invoke(false, eventData);
		}
	}
}
