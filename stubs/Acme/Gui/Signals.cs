// Replacement of the maker's GUI framework (Acme.Gui.Signals): OnBack, OpenSignal<TWindow>, OpenSignal<TWindow, TArg> (shown through the NavigationStack).
using System;
using Acme.Foundation.Interfaces;
using Acme.Gui.Interfaces;
using Zenject;

namespace Acme.Gui.Signals
{
	public class OnBack : Signal<OnBack>
	{
	}

	public class OpenSignal<TWindow> where TWindow : IWindowManager
	{
		private readonly Func<TWindow> _window;
		private readonly NavigationStack _stack;

		internal OpenSignal(Func<TWindow> window, NavigationStack stack)
		{
			_window = window;
			_stack = stack;
		}

		public void Fire()
		{
			_stack.Open(_window(), null);
		}
	}

	public class OpenSignal<TWindow, TArg> where TWindow : IWindowManager
	{
		private readonly Func<TWindow> _window;
		private readonly NavigationStack _stack;

		internal OpenSignal(Func<TWindow> window, NavigationStack stack)
		{
			_window = window;
			_stack = stack;
		}

		public void Fire(TArg arg)
		{
			var window = _window();
			_stack.Open(window, () => ((IOpen<TArg>)window).Open(arg));
		}
	}
}
