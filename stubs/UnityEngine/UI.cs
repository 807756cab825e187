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
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public GameObject pointerPress { get; set; }
	}
}

namespace UnityEngine
{
	public sealed class Canvas : Behaviour { }

	public sealed class CanvasGroup : Behaviour
	{
		[field: SerializeField] public float alpha { get; set; } = 1;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic
	{
		[field: SerializeField] public string text { get; set; } = "";
	}

	public class Image : Graphic
	{
		[field: SerializeField] public Sprite sprite { get; set; }
		[field: SerializeField] public float fillAmount { get; set; } = 1;
	}

	public class Button : MonoBehaviour, IPointerClickHandler
	{
		[field: SerializeField] public UnityEvent onClick { get; set; } = new UnityEvent();
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Unity's Button also requires the button to be interactable before it invokes
			// onClick; this stub has no interactable state, so it fires whenever the component is
			// active and enabled.
			if (isActiveAndEnabled)
				onClick.Invoke();
		}
	}

	public class Toggle : MonoBehaviour, IPointerClickHandler
	{
		[field: SerializeField] public bool isOn { get; set; }
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled)
				isOn = !isOn;
		}
	}

	// Its range is 0 to 1.
	public class Slider : MonoBehaviour, IDragHandler
	{
		[SerializeField] float m_Value;
		[field: SerializeField] public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();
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
		/// <summary>
		/// Unity's Slider sets its value from the pointer position inside the rect, but this stub
		/// adds the horizontal drag delta divided by the rect width.
		/// </summary>
		public void OnDrag(PointerEventData eventData) => value += eventData.delta.x / ((RectTransform)transform).rect.width;
	}

	public class Scrollbar : MonoBehaviour
	{
		[SerializeField] float m_Value;
		public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
	}

	public class ScrollRect : MonoBehaviour { }

	// Lays its active children out in 100 by 100 cells, in rows as wide as its rect, from the top left, when the canvas updates (here after LateUpdate).
	public class GridLayoutGroup : MonoBehaviour
	{
		const float Cell = 100;

		void LateUpdate()
		{
			var columns = Math.Max(1, (int)((transform is RectTransform r ? r.sizeDelta.x : 0) / Cell));
			var i = 0;
			foreach (Transform child in transform)
				if (child.gameObject.activeSelf)
					child.localPosition = new Vector3(i % columns * Cell, -(i++ / columns) * Cell, 0);
		}
	}
}
