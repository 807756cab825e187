// Replacement of the maker's GUI framework (Acme.Gui.Abstractions): AbstractWindowManager, AbstractWindowPrefab, AbstractPanel.
using System;
using Acme.Foundation.Interfaces;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Acme.Gui.Abstractions
{
	public abstract class AbstractWindowManager : IWindowManager
	{
		private readonly IWindowView _view;

		protected AbstractWindowManager(IWindowView view)
		{
			_view = view;
		}

		public virtual void Show()
		{
			_view.Show(Listen);
		}

		public virtual void Hide(Action onComplete)
		{
			Unlisten();
			_view.Hide(onComplete);
		}

		public virtual void Listen()
		{
		}

		public virtual void Unlisten()
		{
			_view.Unlisten();
		}
	}

	public abstract class AbstractWindowPrefab : MonoBehaviour, IWindowView
	{
		public virtual void Show(Action listen)
		{
			gameObject.SetActive(true);
			listen?.Invoke();
		}

		public virtual void Hide(Action onComplete)
		{
			gameObject.SetActive(false);
			onComplete?.Invoke();
		}

		public virtual void Unlisten()
		{
		}
	}

	public abstract class AbstractPanel : MonoBehaviour
	{
		public void Attach(Transform parent)
		{
			transform.SetParent(parent, false);
			gameObject.SetActive(true);
		}

		public void Detach()
		{
			gameObject.SetActive(false);
		}

		public virtual void Unlisten()
		{
		}
	}
}
