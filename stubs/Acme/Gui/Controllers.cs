// Replacement of the maker's GUI framework (Acme.Gui, Acme.Gui.Controllers, Acme.Foundation): WindowsController, NavigationStack, CodePoint<T>, PrefabsFactory, SplashGameManager, UIHudController, UIHudInterface.
using System;
using System.Collections.Generic;
using Acme.Foundation.Interfaces;
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

namespace Acme.Gui.Controllers
{
	public class WindowsController
	{
		private readonly DiContainer _container;
		private readonly NavigationStack _stack;

		public WindowsController(DiContainer container, NavigationStack stack)
		{
			_container = container;
			_stack = stack;
		}

		public OpenSignal<T> Window<T>() where T : IWindowManager
		{
			return new OpenSignal<T>(() => _container.Resolve<T>(), _stack);
		}

		public OpenSignal<T, TArg> Window<T, TArg>() where T : IWindowManager
		{
			return new OpenSignal<T, TArg>(() => _container.Resolve<T>(), _stack);
		}
	}
}

namespace Acme.Gui
{
	// Open windows, the shown one on top: opening hides the top (Unlisten) and shows the new one; OnBack hides the top and shows the one under it again.
	public class NavigationStack
	{
		private static readonly Action _none = () => { };
		private readonly Stack<IWindowManager> _stack = new Stack<IWindowManager>();

		public NavigationStack(OnBack onBack)
		{
			onBack.Listen(Back);
		}

		internal void Open(IWindowManager window, Action prepare)
		{
			var top = _stack.Count > 0 ? _stack.Peek() : null;
			if (ReferenceEquals(top, window))
			{
				_stack.Pop();
				window.Hide(_none);
			}
			prepare?.Invoke();
			if (top != null && !ReferenceEquals(top, window))
			{
				top.Hide(_none);
			}
			_stack.Push(window);
			window.Show();
		}

		private void Back()
		{
			if (_stack.Count < 2)
			{
				return;
			}
			_stack.Pop().Hide(_none);
			_stack.Peek().Show();
		}
	}

	// Entry point: shows window T (the HUD) as the root of the navigation stack.
	public class CodePoint<T> : IInitializable where T : IWindowManager
	{
		private readonly T _window;
		private readonly NavigationStack _stack;

		public CodePoint(T window, NavigationStack stack)
		{
			_window = window;
			_stack = stack;
		}

		public void Initialize()
		{
			_stack.Open(_window, null);
		}
	}

	public class UIHudController : MonoBehaviour
	{
	}

	public class UIHudInterface : MonoBehaviour
	{
	}
}

namespace Acme.Foundation
{
	public class PrefabsFactory
	{
	}

	public class SplashGameManager
	{
	}
}
