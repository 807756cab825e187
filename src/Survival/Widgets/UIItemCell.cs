// A container cell: the item's icon and quantity, a selection frame; a tap reports the cell's index.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
	public class UIItemCell : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField] private Image _icon;
		[SerializeField] private Text _amount;
		[SerializeField] private GameObject _selected;

		/// <summary>
		/// Protected, so the drag subclass can set it in its own Listen and report it for both
		/// clicks and drops.
		/// </summary>
		protected int _index;
		private Action<int> _onClick;

		public void Set(string icon, string amount)
		{
			// Re-enables the icon that Clear hides, so a cleared cell shows again once it is
			// filled. The selection frame is left as it is.
			_icon.enabled = true;
			Other.UISupport.UISupport.SetSprite(_icon, icon);
			_amount.text = amount;
		}

		public void Clear()
		{
			_icon.enabled = false;
			_amount.text = string.Empty;
			// A cleared cell also loses its selection frame.
			Deselect();
		}

		public void Activate()
		{
			gameObject.SetActive(true);
		}

		public void Deactivate()
		{
			gameObject.SetActive(false);
		}

		public void Select()
		{
			_selected.SetActive(true);
		}

		public void Deselect()
		{
			_selected.SetActive(false);
		}

		public void Listen(int index, Action<int> onClick)
		{
			_index = index;
			_onClick = onClick;
		}

		public virtual void Unlisten()
		{
			_onClick = null;
		}

		/// <summary>
		/// Passes the stored index, not the cell. Before Listen, or after Unlisten, a tap does
		/// nothing.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			_onClick?.Invoke(_index);
		}
	}
}
