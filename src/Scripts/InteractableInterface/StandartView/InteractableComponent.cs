/*
 * Scene object that reports pointer clicks to a listener as its Path and serialized uid. It also
 * signals the interface tree to rebuild after it has been moved to another parent. Select and
 * Deselect draw nothing here; IsCustomizedSelect is a serialized flag the view reads to decide who
 * draws the highlight.
 */
using System;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
namespace InteractableInterface.StandartView
{
	public class InteractableComponent : MonoBehaviour, IInteractableComponent, IPointerClickHandler
	{
		public string ComponentUid
		{
			get
			{
				return _uid;
			}
		}
		public string Path { get; set; }
		public bool IsCustomizedSelect
		{
			get
			{
				return _isCustomizedHighlited;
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
		public void Select()
		{
		}
		public void Deselect()
		{
		}
		public void SetComponentUid(string uid)
		{
			_uid = uid;
		}
		/// <summary>
		/// Fires only when the parent differs from the one recorded at the previous call, so
		/// repeated calls without a move send nothing.
		/// </summary>
		public void UpdateTree()
		{
			if (_parent != base.transform.parent)
			{
				_parent = base.transform.parent;
				_updateTree.Fire();
			}
		}
		public void OnPointerClick(PointerEventData eventData)
		{
			if (_onPress != null)
			{
				_onPress(Path, ComponentUid);
			}
		}
		[SerializeField]
		private string _uid;
		[SerializeField]
		private bool _isCustomizedHighlited;
		private Transform _parent;
		[Inject]
		private UpdateInterfaceTree _updateTree;
		[Inject]
		private UnregisterInteractable _unregister;
		private Action<string, string> _onPress;
	}
}
