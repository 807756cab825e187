// The GameOver scene's installer: the statistics, respawn, boxes and updates-announce windows, their settings and the window stack.
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Survival.Controllers;
using Survival.GameOver;
using Survival.Map;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Installers
{
	/// <summary>
	/// Binds the GameOver scene's services. Most of them are created on first request.
	/// </summary>
	public class GameOverInstaller : MonoInstaller
	{
		public BoxesWindowManager.Settings Boxes;
		public SidePanelManager.Settings SidePanel;
		[SerializeField] private BoxView _boxPrefab;

		public override void InstallBindings()
		{
			Container.DeclareSignal<OnBack>();
			// BindInterfacesAndSelfTo also binds interfaces such as Zenject's IInitializable or
			// IDisposable, so Zenject calls them on these types.
			Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
			Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();

			// The Items asset is read from the "SurvivalSettings" resource at install time, and is
			// the same instance for every consumer in this scene.
			Container.BindInstance(Resources.Load<SurvivalSettingsInstaller>("SurvivalSettings").Items);
			Container.BindInstance(Boxes);
			Container.BindInstance(SidePanel);
			Container.BindInstance(_boxPrefab);
			// The factory and the player manager are single per container, so these are fresh
			// instances for this scene.
			Container.Bind<ContainersFactory>().AsSingle();
			Container.Bind<PlayerManager>().AsSingle();

			Container.BindInterfacesAndSelfTo<StatisticsWindowManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<StatisticsWindowManager.Transitions>().AsSingle();
			Container.BindInterfacesAndSelfTo<RespawnWindowManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<RespawnWindowManager.Transitions>().AsSingle();
			Container.BindInterfacesAndSelfTo<BoxesWindowManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<UpdatesAnnounceManager>().AsSingle();

			// NonLazy builds this CodePoint as soon as the container starts, while the other
			// bindings wait until something asks for them.
			Container.BindInterfacesAndSelfTo<CodePoint<StatisticsWindowManager>>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<AnnounceManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<AnnounceManager.Transitions>().AsSingle();
		}
	}
}
