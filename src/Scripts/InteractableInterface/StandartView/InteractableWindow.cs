/*
 * Interface window that exposes its serialized uid and whether it is active in the hierarchy. It
 * calls one registered listener each time it is enabled or disabled, so the listener can refresh
 * state.
 */
using System;
using InteractableInterface.Interfaces;
using UnityEngine;
namespace InteractableInterface.StandartView
{
	public class InteractableWindow : MonoBehaviour, IInteractableWindow
	{
		public string WindowUid
		{
			get
			{
				return _uid;
			}
		}
		public bool IsActive
		{
			get
			{
				// A window under an inactive parent reports inactive here.
				return base.gameObject.activeInHierarchy;
			}
		}
		public void Listen(Action onUpdate)
		{
			_updateState = onUpdate;
		}
		public void Unlisten()
		{
			_updateState = null;
		}
		private void OnEnable()
		{
			if (_updateState != null)
			{
				_updateState();
			}
		}
		private void OnDisable()
		{
			if (_updateState != null)
			{
				_updateState();
			}
		}
		[SerializeField]
		private string _uid;
		private Transform _parent;
		private Action _updateState;
	}
}
