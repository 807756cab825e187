/*
 * Interactable attached to a map marker whose uid comes from the marker's SupportUid, so
 * SetComponentUid must be given a marker before ComponentUid, Select or Deselect are used.
 * Selection keeps the marker always visible and drives the animator's Highlight flag.
 */
using System;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using Markers.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
namespace InteractableInterface.StandartView
{
	public class InteractableComponentMarker : MonoBehaviour, IInteractableComponent, IPointerClickHandler
	{
		public string ComponentUid
		{
			get
			{
				return _marker.SupportUid;
			}
		}
		public string Path { get; set; }
		public bool IsCustomizedSelect
		{
			get
			{
				return true;
			}
		}
		public bool IsSelected { get; set; }
		private void Start()
		{
			_isStarted = true;
		}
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
			_marker.IsAlwaysVisible = true;
			_animator.SetBool(_highlight, true);
		}
		public void Deselect()
		{
			_marker.IsAlwaysVisible = false;
			_animator.SetBool(_highlight, false);
		}
		public void SetComponentUid(Marker marker)
		{
			_marker = marker;
		}
		public void OnPointerClick(PointerEventData eventData)
		{
			if (_onPress != null)
			{
				_onPress(Path, ComponentUid);
			}
		}
		/// <summary>
		/// Reapplies the stored selection state on each re-enable so the marker and highlight match
		/// IsSelected; the first OnEnable, which runs before Start, is skipped.
		/// </summary>
		private void OnEnable()
		{
			if (!_isStarted)
			{
				return;
			}
			if (IsSelected)
			{
				Select();
				return;
			}
			Deselect();
		}
		[SerializeField]
		private Animator _animator;
		private Transform _parent;
		private Marker _marker;
		[Inject]
		private UnregisterInteractable _unregister;
		private Action<string, string> _onPress;
		private bool _isStarted;
		/// <summary>
		/// Parameter hash computed once and shared by all instances.
		/// </summary>
		private static readonly int _highlight = Animator.StringToHash("Highlight");
	}
}
