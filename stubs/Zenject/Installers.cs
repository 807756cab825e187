// Replacement of Zenject (v5 API as the game calls it): installers, lifecycle interfaces, [Inject] and the exception.
using System;
using UnityEngine;

namespace Zenject
{
	internal interface IInstaller
	{
		void Install(DiContainer container);
	}

	public abstract class MonoInstaller : MonoBehaviour, IInstaller
	{
		private DiContainer _container;

		protected DiContainer Container => _container;

		public virtual void InstallBindings()
		{
		}

		void IInstaller.Install(DiContainer container)
		{
			_container = container;
			InstallBindings();
		}
	}

	public abstract class ScriptableObjectInstaller : ScriptableObject, IInstaller
	{
		private DiContainer _container;

		protected DiContainer Container => _container;

		public virtual void InstallBindings()
		{
		}

		void IInstaller.Install(DiContainer container)
		{
			_container = container;
			InstallBindings();
		}
	}

	public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
	{
	}

	public interface IInitializable
	{
		void Initialize();
	}

	public interface ITickable
	{
		void Tick();
	}

	public interface ILateTickable
	{
		void LateTick();
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Constructor)]
	public class InjectAttribute : Attribute
	{
		/// <summary>
		/// Zenject's [Inject] also has Optional and Source; this stub keeps only Id, so an injected
		/// field is never optional.
		/// </summary>
		public object Id;
	}

	public class ZenjectException : Exception
	{
		public ZenjectException(string message) : base(message)
		{
		}
	}
}
