// Scrolls a list so that its child at an index comes into view.
using UnityEngine;
using UnityEngine.UI;

namespace Survival.UIController
{
	public class ScrollToObject : MonoBehaviour
	{
		[SerializeField] private Scrollbar _scroll;
		[SerializeField] private Transform _content;

		public void MoveToObject(int index)
		{
			_scroll.value = 1f - Mathf.Clamp01((float)index / Mathf.Max(1, _content.childCount - 1));
		}
	}
}
