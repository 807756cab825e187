// A highlight frame on a backpack button (use, split, remove) shown while the action applies to the selected item.
using UnityEngine;

namespace Survival.Utilities
{
	public class UIElementHighlight : MonoBehaviour
	{
		[SerializeField] private GameObject _highlight;

		/// <summary>
		/// Only toggles the frame object; the button itself stays active.
		/// </summary>
		public void SetHighlight()
		{
			_highlight.SetActive(true);
		}

		public void SetDefault()
		{
			_highlight.SetActive(false);
		}
	}
}
