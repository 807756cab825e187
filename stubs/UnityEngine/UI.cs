// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): UI components as state holders, UnityEvent, pointer events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> _calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => _calls.Add(call);
		public void RemoveListener(UnityAction call) => _calls.Remove(call);
		public void RemoveAllListeners() => _calls.Clear();
		public void Invoke()
		{
			foreach (var c in _calls.ToArray())
				c();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => _calls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => _calls.Remove(call);
		public void RemoveAllListeners() => _calls.Clear();
		public void Invoke(T0 arg0)
		{
			foreach (var c in _calls.ToArray())
				c(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		public enum InputButton { Left, Right, Middle }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerPress { get; set; }
	}

	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine
{
	public sealed class Canvas : Behaviour { }

	public sealed class CanvasGroup : Behaviour
	{
		[field: SerializeField] public float alpha { get; set; } = 1;
		[field: SerializeField] public bool interactable { get; set; } = true;
		[field: SerializeField] public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		[field: SerializeField] public Color color { get; set; } = Color.white;
		[field: SerializeField] public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[field: SerializeField] public string text { get; set; } = "";
		[field: SerializeField] public int fontSize { get; set; } = 14;
	}

	public class Image : MaskableGraphic
	{
		[field: SerializeField] public Sprite sprite { get; set; }
		[field: SerializeField] public float fillAmount { get; set; } = 1;
	}

	public class Selectable : UIBehaviour
	{
		[field: SerializeField] public bool interactable { get; set; } = true;
		internal bool Clickable => interactable && isActiveAndEnabled;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[field: SerializeField] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (Clickable)
				onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		[field: SerializeField] public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (Clickable)
				isOn = !isOn;
		}
	}

	public class Slider : Selectable, IDragHandler
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		[field: SerializeField] public float minValue { get; set; }
		[field: SerializeField] public float maxValue { get; set; } = 1;
		[field: SerializeField] public bool wholeNumbers { get; set; }
		[field: SerializeField] public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float value
		{
			get => m_Value;
			set
			{
				var v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
				if (m_Value == v)
					return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
		public void OnDrag(PointerEventData eventData) => value += eventData.delta.x / ((RectTransform)transform).rect.width * (maxValue - minValue);
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		[field: SerializeField] public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float value
		{
			get => m_Value;
			set
			{
				var v = Mathf.Clamp01(value);
				if (m_Value == v)
					return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		[field: SerializeField] public RectTransform content { get; set; }
	}

	public abstract class LayoutGroup : UIBehaviour { }

	// Lays its active children out in rows as wide as its rect, from the top left, when the canvas updates (here after LateUpdate).
	public class GridLayoutGroup : LayoutGroup
	{
		[field: SerializeField] public Vector2 cellSize { get; set; } = new Vector2(100, 100);

		void LateUpdate()
		{
			var columns = Math.Max(1, (int)((transform is RectTransform r ? r.sizeDelta.x : 0) / cellSize.x));
			var i = 0;
			foreach (Transform child in transform)
				if (child.gameObject.activeSelf)
					child.localPosition = new Vector3(i % columns * cellSize.x, -(i++ / columns) * cellSize.y, 0);
		}
	}
}
