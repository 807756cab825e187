/*
 * Station input slot interactable that guides the player from a matching interface cell to this
 * slot. It draws its own selection with the shared selector object. A drag ending on this slot
 * counts as a press, reported as Path and ComponentUid like a click.
 */
using System;
using DG.Tweening;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using Survival.Widgets;
using UnityEngine;
using Zenject;
namespace InteractableInterface.StandartView
{
	public class InteractableComponentStationInput : MonoBehaviour, IInteractableComponent
	{
		public string ComponentUid { get; private set; }
		public string Path { get; set; }
		public bool IsCustomizedSelect
		{
			get
			{
				return true;
			}
		}
		public bool IsSelected { get; set; }
		public void Listen(Action<string, string> onPress)
		{
			_onPress = onPress;
		}
		public void Unlisten()
		{
			_onPress = null;
		}
		/// <summary>
		/// Looks up the component with the same Path and the uid without "Input", e.g. "SlotInput"
		/// becomes "Slot", and does nothing when none is found. The end-drag handler removes itself
		/// after the first drag ends anywhere. The selector then moves from that cell to this slot
		/// over 2 seconds. Select re-runs on completion, registering the handler again and
		/// repeating the movement until Deselect kills the tween.
		/// </summary>
		public void Select()
		{
			RectTransform componentTransform = _interactableManager.GetComponentTransform(this.Path, ComponentUid.Replace("Input", string.Empty));
			if (componentTransform == null)
			{
				return;
			}
			UIDragItemCell cell = componentTransform.GetComponent<UIDragItemCell>();
			cell.ListenEndDrag(null, delegate(GameObject target)
			{
				if (base.gameObject == target)
				{
					OnClick();
				}
				cell.UnlistenEndDrag();
			});
			_selecterInventory.gameObject.SetActive(true);
			_selecterInventory.transform.DOKill(false);
			_selecterInventory.transform.position = componentTransform.position;
			_selecterInventory.transform.DOMove(base.transform.position, 2f, false).SetEase(Ease.InOutSine).OnComplete(delegate
			{
				Select();
			});
		}
		public void Deselect()
		{
			Debug.Log("[InteractableComponentStationInput] Deselect");
			_selecterInventory.transform.DOKill(false);
			_selecterInventory.gameObject.SetActive(false);
		}
		public void SetComponentUid(string uid)
		{
			ComponentUid = uid;
		}
		public void OnClick()
		{
			if (_onPress != null)
			{
				_onPress(Path, ComponentUid);
			}
		}
		private Transform _parent;
		[Inject]
		private UnregisterInteractable _unregister;
		[Inject]
		private InteractableSelecterInventory _selecterInventory;
		[Inject]
		private InteractableManager _interactableManager;
		private Action<string, string> _onPress;
	}
}
