// Replacement of the maker's GUI framework (Acme.Gui.Interfaces, Acme.Foundation.Interfaces): IPanel, IWindowView, IPanelContainer, IOpen<T>, IWindowManager.
using System;
using UnityEngine;

namespace Acme.Gui.Interfaces
{
	public interface IPanel
	{
		string Uid { get; }
		void Attach(Transform parent);
		void Detach();
		void Listen();
		void Unlisten();
	}

	// What a window manager shows: an AbstractWindowPrefab (the HUD's is also an IPanelContainer).
	public interface IWindowView
	{
		void Show(Action listen);
		void Hide(Action onComplete);
		void Unlisten();
	}

	public interface IPanelContainer : IWindowView
	{
		void Attach(IPanel panel);
	}

	public interface IOpen<T>
	{
		void Open(T value);
	}
}

namespace Acme.Foundation.Interfaces
{
	public interface IWindowManager
	{
		void Show();
		void Hide(Action onComplete);
	}
}
