// A backpack, belt or station cell one can also drag: a drag picks the cell's item up (the drag icon follows it) and drops it on the cell under the release point.
using System;
using System.Linq;
using Containers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
	public class UIDragItemCell : UIItemCell, IDragHandler, IEndDragHandler
	{
		[SerializeField] private Image _background;
		[SerializeField] private Text _backgroundAmount;

		private Action<int, IStorage> _onClick;
		private Action<int, IStorage> _onDrop;
		private IStorage _storage;
		private UIDragItem _dragItem;
		private Action _onStart;
		private Action<GameObject> _onEndDrag;
		/// <summary>
		/// Marks that the first OnDrag of the current gesture has already run; OnEndDrag clears it.
		/// </summary>
		private bool _dragging;
		/// <summary>
		/// The drag icon's position: the cell's position at drag start plus every pointer delta
		/// since.
		/// </summary>
		private Vector3 _point;

		public void Listen(int index, Action<int, IStorage> onClick, Action<int, IStorage> onDrop, UIDragItem dragItem, IStorage storage)
		{
			_index = index;
			_onClick = onClick;
			_onDrop = onDrop;
			_dragItem = dragItem;
			_storage = storage;
		}

		/// <summary>
		/// Clears only click and drop. The storage, drag icon and end-drag callbacks stay set.
		/// </summary>
		public override void Unlisten()
		{
			_onClick = null;
			_onDrop = null;
		}

		public void SetBackground(string icon, string amount)
		{
			Other.UISupport.UISupport.SetSprite(_background, icon);
			_backgroundAmount.text = amount;
		}

		public void ListenEndDrag(Action onStart, Action<GameObject> onEnd)
		{
			_onStart = onStart;
			_onEndDrag = onEnd;
		}

		public void UnlistenEndDrag()
		{
			_onStart = null;
			_onEndDrag = null;
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			_onClick?.Invoke(_index, _storage);
		}

		public void OnDrag(PointerEventData eventData)
		{
			// The first OnDrag of a gesture records the start point and fires onStart. It then
			// fires the click callback so the cell is selected, and shows the cell's item on the
			// drag icon if the storage holds one there.
			if (!_dragging)
			{
				_dragging = true;
				_point = transform.position;
				_onStart?.Invoke();
				_onClick?.Invoke(_index, _storage);
				var cell = _storage?.Cells[_index];
				if (cell?.Thing != null && _dragItem != null)
					_dragItem.SetItem(cell.Thing.Icon, cell.Quantity.ToString());
			}
			// With the cell at (200, 300) and deltas (10, 0) then (5, -5), the icon ends at (215,
			// 295).
			_point += (Vector3)eventData.delta;
			if (_dragItem != null)
				_dragItem.transform.position = _point;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			_dragging = false;
			if (_dragItem != null)
				_dragItem.SetItem(string.Empty);
			// The drop target is the nearest active cell within 50 units of the final point. That
			// can be this same cell if it barely moved.
			var target = FindObjectsOfType<UIDragItemCell>()
				.OrderBy(c => Vector3.Distance(c.transform.position, _point))
				.FirstOrDefault(c => Vector3.Distance(c.transform.position, _point) < 50f);
			// Drop fires on the target with the target's own index and storage. onEndDrag then
			// gets the target object, or null if nothing was close enough.
			target?._onDrop?.Invoke(target._index, target._storage);
			_onEndDrag?.Invoke(target?.gameObject);
		}
	}
}
