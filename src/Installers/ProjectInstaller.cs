// The project context's installer: what outlives a scene (the maker's services, statistics and its signals, observers).
using Acme.Advertising;
using Acme.Analytics;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Observer;
using Statistics;
using Statistics.Signals;
using Zenject;

namespace Installers
{
	/// <summary>
	/// Bindings here live in the project context, so they outlive scenes and are visible to every
	/// scene's installer.
	/// </summary>
	public class ProjectInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.DeclareSignal<LocalizationSignal.OnLanguageChanged>();
			Container.BindInterfacesAndSelfTo<LocalizationManager>().AsSingle();
			// Anything asking for IDataService gets the local implementation.
			Container.Bind<IDataService>().To<LocalDataService>().AsSingle();
			Container.Bind<AnalyticsManager>().AsSingle();
			Container.Bind<PaidAdvertise>().AsSingle();
			Container.Bind<RegularAdvertise>().AsSingle();
			Container.Bind<BannerController>().AsSingle();
			// UnLoadLevel is declared once here, so scene objects such as SaveGameManager can
			// listen to it in any scene.
			Container.DeclareSignal<UnLoadLevel>();
			Container.Bind<LevelManager>().AsSingle();

			// Statistic signals are project-wide. SaveGameManager fires StatisticsInc and
			// StatisticsAdd through them.
			Container.DeclareSignal<StatisticsAdd>();
			Container.DeclareSignal<StatisticsInc>();
			Container.DeclareSignal<StatisticEvent>();
			Container.BindInterfacesAndSelfTo<StatisticsManager>().AsSingle();
			Container.Bind<ObserverManager>().AsSingle();
		}
	}
}
