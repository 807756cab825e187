// Replacement of Zenject (v5 API as the game calls it): signals with Listen / Unlisten / synchronous Fire.
using System;
using System.Collections.Generic;

namespace Zenject
{
	public class SignalManager
	{
	}

	public abstract class SignalBase<TAction> where TAction : Delegate
	{
		private readonly List<TAction> _listeners = new List<TAction>();

		/// <summary>
		/// Adding the same listener twice keeps both copies, and each copy fires; Zenject's own
		/// Listen asserts that the listener was not already added.
		/// </summary>
		public void Listen(TAction listener) => _listeners.Add(listener);

		public void Unlisten(TAction listener) => _listeners.Remove(listener);

		protected TAction[] Listeners => _listeners.ToArray();
	}

	public abstract class Signal<TDerived> : SignalBase<Action> where TDerived : Signal<TDerived>
	{
		public void Fire()
		{
			foreach (var listener in Listeners)
				listener();
		}
	}

	public abstract class Signal<T1, TDerived> : SignalBase<Action<T1>> where TDerived : Signal<T1, TDerived>
	{
		public void Fire(T1 p1)
		{
			foreach (var listener in Listeners)
				listener(p1);
		}
	}

	public abstract class Signal<T1, T2, TDerived> : SignalBase<Action<T1, T2>> where TDerived : Signal<T1, T2, TDerived>
	{
		public void Fire(T1 p1, T2 p2)
		{
			foreach (var listener in Listeners)
				listener(p1, p2);
		}
	}

	public abstract class Signal<T1, T2, T3, TDerived> : SignalBase<Action<T1, T2, T3>> where TDerived : Signal<T1, T2, T3, TDerived>
	{
		public void Fire(T1 p1, T2 p2, T3 p3)
		{
			foreach (var listener in Listeners)
				listener(p1, p2, p3);
		}
	}
}
