// A recipe in the crafting list: its name and icon, a selection frame; a tap selects it by index.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
	public class UIRecipeSlot : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField] private Text _name;
		[SerializeField] private Image _icon;
		[SerializeField] private GameObject _selected;

		private int _index;
		private Action<int> _onSelect;

		/// <summary>
		/// Set leaves the selection frame alone. Callers toggle it with Select and Deselect.
		/// </summary>
		public void Set(string name, string icon)
		{
			_name.text = name;
			Other.UISupport.UISupport.SetSprite(_icon, icon);
		}

		public void Listen(int index, Action<int> onSelect)
		{
			_index = index;
			_onSelect = onSelect;
		}

		public void Unlisten()
		{
			_onSelect = null;
		}

		public void Select()
		{
			_selected.SetActive(true);
		}

		public void Deselect()
		{
			_selected.SetActive(false);
		}

		/// <summary>
		/// A tap only reports the index. Whether the frame changes is up to the callback.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			_onSelect?.Invoke(_index);
		}
	}
}
