// Replacement of Zenject (v5 API as the game calls it): the scene and project contexts that install, inject and run the lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
	public abstract class Context : MonoBehaviour
	{
		public List<MonoInstaller> Installers = new List<MonoInstaller>();
		public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();
		private List<ITickable> _tickables = new List<ITickable>();
		private List<ILateTickable> _lateTickables = new List<ILateTickable>();
		private List<IDisposable> _disposables = new List<IDisposable>();

		public DiContainer Container { get; private set; }

		protected void Install(DiContainer parent, IEnumerable<MonoBehaviour> injectables)
		{
			Container = new DiContainer(parent);
			foreach (IInstaller installer in ScriptableObjectInstallers.Cast<IInstaller>().Concat(Installers))
				installer.Install(Container);
			foreach (var behaviour in injectables.Where(b => !(b is Context || b is MonoInstaller || DiContainer.Injected.TryGetValue(b, out _))).ToList())
				Container.Inject(behaviour);
			Container.ResolveNonLazy();
			var initializables = Container.ResolveLocal<IInitializable>();
			_tickables = Container.ResolveLocal<ITickable>();
			_lateTickables = Container.ResolveLocal<ILateTickable>();
			_disposables = Container.ResolveLocal<IDisposable>();
			foreach (var initializable in initializables)
				initializable.Initialize();
		}

		protected virtual void Update()
		{
			foreach (var tickable in _tickables)
				tickable.Tick();
		}

		protected virtual void LateUpdate()
		{
			foreach (var tickable in _lateTickables)
				tickable.LateTick();
		}

		protected virtual void OnDestroy()
		{
			foreach (var disposable in _disposables)
				disposable.Dispose();
		}
	}

	[DefaultExecutionOrder(-9999)]
	public class SceneContext : Context
	{
		private void Awake()
		{
			// Instance stays null until a ProjectContext has woken, and the scene then installs
			// with no parent container, unlike Zenject, whose ProjectContext.Instance creates the
			// project context on first access.
			var project = ProjectContext.Instance;
			Install(project != null ? project.Container : null, Object.FindObjectsOfType<MonoBehaviour>(true));
		}
	}

	[DefaultExecutionOrder(-10000)]
	public class ProjectContext : Context
	{
		public static ProjectContext Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			Install(null, GetComponentsInChildren<MonoBehaviour>(true));
		}

		protected override void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
			base.OnDestroy();
		}
	}
}
