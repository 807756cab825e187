/*
 * Inventory-slot interactable that draws its own selection by animating the shared selector object
 * from this slot toward a target transform. Set must supply the uid and target. OnStart copies uid
 * and Path into the fields that OnClick reports, so values changed after OnStart are not reported.
 */
using System;
using DG.Tweening;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using UnityEngine;
using Zenject;
namespace InteractableInterface.StandartView
{
	public class InteractableComponentInventory : MonoBehaviour, IInteractableComponent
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
		/// Shows the selector, stops its running tweens and moves it over 2 seconds from this slot
		/// to the target; on completion Select runs again, so the movement repeats until Deselect
		/// kills the tween.
		/// </summary>
		public void Select()
		{
			_selecterInventory.gameObject.SetActive(true);
			_selecterInventory.transform.DOKill(false);
			_selecterInventory.transform.position = base.transform.position;
			_selecterInventory.transform.DOMove(_target.position, 2f, false).SetEase(Ease.InOutSine).OnComplete(delegate
			{
				Select();
			});
		}
		public void Deselect()
		{
			Debug.Log("[InteractableSelecteInventory] Deselect");
			// DOKill(false) stops the tween where it is instead of jumping to its end.
			_selecterInventory.transform.DOKill(false);
			_selecterInventory.gameObject.SetActive(false);
		}
		public void Set(string uid, Transform target)
		{
			ComponentUid = uid;
			_target = target;
		}
		internal void OnStart()
		{
			_uid = ComponentUid;
			_path = Path;
		}
		public void OnClick()
		{
			if (_onPress != null)
			{
				_onPress(_path, _uid);
			}
		}
		private Transform _target;
		private Transform _parent;
		[Inject]
		private UnregisterInteractable _unregister;
		[Inject]
		private InteractableSelecterInventory _selecterInventory;
		public Action<string, string> _onPress;
		private string _uid;
		private string _path;
	}
}
