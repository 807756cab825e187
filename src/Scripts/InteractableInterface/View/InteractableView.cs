/*
 * Main interface window that shows and hides selection for interactable components. Select waits
 * one frame in a coroutine, then either lets the component draw its own highlight or moves the
 * shared selecter onto it. A newer Select or any Deselect cancels a pending one. UpdateState
 * defers a callback to the end of the frame and ignores further requests while one is pending.
 */
using System;
using System.Collections;
using System.Linq;
using Acme.Gui;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.StandartView;
using UnityEngine;
namespace InteractableInterface.View
{
	public class InteractableView : MonoBehaviour, IInteractableWindow
	{
		public string WindowUid
		{
			get
			{
				return "Main";
			}
		}
		public bool IsActive
		{
			get
			{
				// Reports only this object's own active flag, even when a parent is inactive.
				return base.gameObject.activeSelf;
			}
		}
		public void Listen(Action onUpdate)
		{
			// Assigning the event field inside the class replaces every earlier subscriber.
			_updateState = onUpdate;
		}
		public void Unlisten()
		{
			_updateState = null;
		}
		public event Action _updateState;
		/// <summary>
		/// Creates the shared selecter from the prefab and moves the HUD interface and controller
		/// objects under this view.
		/// </summary>
		private void Awake()
		{
			_selecter = UnityEngine.Object.Instantiate<InteractableSelecter>(_selecterPref);
			UnityEngine.Object.FindObjectOfType<UIHudInterface>().transform.SetParent(base.transform);
			UnityEngine.Object.FindObjectOfType<UIHudController>().transform.SetParent(base.transform);
		}
		public void Select(ComponentData component)
		{
			if (component.Transform == null)
			{
				return;
			}
			if (_routine != null)
			{
				base.StopCoroutine(_routine);
			}
			_routine = base.StartCoroutine(SelectObject(component));
		}
		private IEnumerator SelectObject(ComponentData component)
		{
			yield return null;
			// Components that draw their own highlight get Select; the rest are marked by the
			// shared selecter.
			if (component.IComponent.IsCustomizedSelect)
			{
				component.IComponent.Select();
			}
			else
			{
				_selecter.Select(component.Transform);
			}
			component.IComponent.IsSelected = true;
			_routine = null;
			yield break;
		}
		public void Deselect(ComponentData component)
		{
			if (_routine != null)
			{
				base.StopCoroutine(_routine);
				_routine = null;
			}
			if (component.IComponent.IsCustomizedSelect)
			{
				component.IComponent.Deselect();
			}
			else
			{
				_selecter.Deselect();
			}
			component.IComponent.IsSelected = false;
		}
		/// <summary>
		/// Only the first action requested before the end of the frame runs; later requests in that
		/// frame are dropped.
		/// </summary>
		public void UpdateState(Action update)
		{
			if (_routineUpdate == null)
			{
				_routineUpdate = base.StartCoroutine(WaitUpdate(update));
			}
		}
		private IEnumerator WaitUpdate(Action update)
		{
			yield return new WaitForEndOfFrame();
			update();
			_routineUpdate = null;
			yield break;
		}
		[SerializeField]
		private InteractableSelecter _selecterPref;
		private InteractableSelecter _selecter;
		private Coroutine _routine;
		private Coroutine _routineUpdate;
	}
}
