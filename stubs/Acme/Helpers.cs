// Replacement of the maker's helpers (Acme.Helpers, Acme.Debug, global D): activation, Button/Slider listening, CanvasGroup fade, DestroyChildren, logging.
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Acme.Helpers
{
	public static class UiHelpers
	{
		public static void Activate(this GameObject target)
		{
			target.SetActive(true);
		}

		public static void Deactivate(this GameObject target)
		{
			target.SetActive(false);
		}

		public static void Deactivate(this Component target)
		{
			target.gameObject.SetActive(false);
		}

		public static void ListenClick(this Button button, Action onClick)
		{
			button.onClick.AddListener(() => onClick());
		}

		public static void ListenClick<T>(this Button button, Action<T> onClick, T arg)
		{
			button.onClick.AddListener(() => onClick(arg));
		}

		public static void UnlistenAll(this Button button)
		{
			button.onClick.RemoveAllListeners();
		}

		public static void ListenChange(this Slider slider, Action<float> onChange)
		{
			slider.onValueChanged.AddListener(value => onChange(value));
		}

		public static void UnlistenAll(this Slider slider)
		{
			slider.onValueChanged.RemoveAllListeners();
		}

		public static Tween DoAlpha(this CanvasGroup group, float to, float duration)
		{
			var from = 0f;
			return DOTween.To(group, duration, () => from = group.alpha, p => group.alpha = from + (to - from) * p);
		}

		public static void DestroyChildren(this Transform parent)
		{
			for (var i = parent.childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
			}
		}
	}

	public class EnumFlagsListAttribute : Attribute
	{
	}
}

namespace Acme
{
	// Named by a game file's using alias only.
	public static class Debug
	{
	}
}

public static class D
{
	public static void Log(params object[] args)
	{
		UnityEngine.Debug.Log(string.Join(" ", args));
	}

	public static void Warning(params object[] args)
	{
		UnityEngine.Debug.LogWarning(string.Join(" ", args));
	}
}
