// The Map scene's installer: the map camera panned by the sticks over a dummy pivot, and the locations.
using Survival.Controllers;
using Survival.Map;
using Zenject;

namespace Installers
{
	public class MapInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.Bind<MapPanView>().FromComponentInHierarchy().AsSingle();
			Container.Bind<Dummy>().FromComponentInHierarchy().AsSingle();
			Container.BindInterfacesAndSelfTo<MapPanController>().AsSingle();
			Container.Bind<LocationFactory>().AsSingle();
			Container.DeclareSignal<MapSignals.ZoomIn>();
		}
	}
}
