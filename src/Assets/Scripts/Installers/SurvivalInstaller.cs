/*
 * Builds the Zenject dependency graph for the survival scene. InstallBindings first declares the
 * signal types, then binds helpers, player storage, activities and inventory, and the HUD and UX
 * managers, and finally binds the HUD window entry point and SplashGameManager. Most services are
 * lazy singletons created on first injection, while NonLazy ones are built when the container
 * starts. FromComponentInHierarchy bindings reuse components already placed in the scene. Unity's
 * quit callback is passed on to the static OnQuit event, so other code can react without holding
 * this component.
 */
using Acme.Ad;
using ObjectSpawner;
using Quests;
using Spreadsheets.Stepables;
using Survival.Ai;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using Things;
using Zenject;
using Acme.Foundation;
using Markers.Signals;
using Quests.Signals;
using Survival;
using Survival.Activities;
using Survival.Helpers;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Widgets;
using System;
using Acme.Foundation.Interfaces;
using Survival.Drawers;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Construct.Model;
using Other;
using Setting.Models;
using Survival.Signals;
using Survival.Windows.Panels;
using InteractableInterface;
using InteractableInterface.Signals;
using Survival.Ux;
using UnityEngine;
using Containers;
using Containers.Controllers;

namespace Installers
{
	public class SurvivalInstaller : MonoInstaller
	{
		/// <summary>
		/// Initialised with an empty lambda so Invoke never throws for lack of subscribers, even
		/// after every listener has unsubscribed; being static, subscriptions outlive this
		/// component unless removed.
		/// </summary>
		public static event Action OnQuit = () => { };

		/// <summary>
		/// InstallPlayer resolves ContainersFactory mid-install, so whatever that factory needs
		/// must already be bound by the earlier calls or by an installer that ran before this one;
		/// otherwise the call order does not change the final bindings.
		/// </summary>
		public override void InstallBindings()
		{
			InstallSignals();
			InstallHelpers();
			InstallPlayer();
			InstallInventory();
			InstallGui();
			
			// Creates a CodePoint<HudPanelManager> at container start; EnterTo shows how its
			// IWindowManager is supplied.
			EnterTo<HudPanelManager>();

			Container.BindInterfacesAndSelfTo<SplashGameManager>().AsSingle();
		}

		private void InstallSignals()
		{
			// ----- Acme -----
			Container.Bind<Zenject.SignalManager>().AsSingle();
			Container.DeclareSignal<OnBack>();
			
			// Adds a new GameObject carrying AdSdk as a child of this installer's parent; because
			// the binding is lazy, that object only appears when something first injects AdSdk.
			Container.Bind<AdSdk>()
			         .FromNewComponentOnNewGameObject()
			         .UnderTransform(transform.parent)
			         .AsSingle();

			Container.DeclareSignal<AddMessage>();
			
			// ----- Survival -----
			Container.DeclareSignal<Die>();
			Container.DeclareSignal<Damage>();
			Container.DeclareSignal<DamageWithPosition>();
			Container.DeclareSignal<AddItem>();
			Container.DeclareSignal<BuildComplete>();
			// Qualified because Survival.Activities also defines Consume, which is bound as an
			// activity in InstallInventory; Swimming below has the same clash.
			Container.DeclareSignal<Survival.Signals.Consume>();
			Container.DeclareSignal<HideBeltBar>();
			Container.DeclareSignal<ItemCrafted>();
			Container.DeclareSignal<ResourceCollected>();
			Container.DeclareSignal<Survival.Signals.Swimming>();
			Container.DeclareSignal<Pause>();
			Container.DeclareSignal<OpenStation>();
			Container.DeclareSignal<AddExpirience>();
			Container.DeclareSignal<RecipeSelect>();
			Container.DeclareSignal<ScreenStateChange>();
			Container.DeclareSignal<BackpackClose>();
			Container.DeclareSignal<MovementFinish>();
			Container.DeclareSignal<DoPickup>();
			Container.DeclareSignal<CanPickup>();

			// ----- Quests -----
			Container.DeclareSignal<QuestAwake>();
			Container.DeclareSignal<QuestStart>();
			Container.DeclareSignal<QuestFinish>();
			Container.DeclareSignal<QuestDone>();
			Container.DeclareSignal<QuestChange>();
			
			Container.DeclareSignal<ListenMarker>();
			Container.DeclareSignal<UnlistenMarker>();

			Container.DeclareSignal<TutorialStepDone>();
			
			// ----- New -----
			Container.DeclareSignal<AddSpecialItem>();
			Container.DeclareSignal<RemoveSpecialItem>();
			Container.DeclareSignal<ScreenMessage>();
			Container.DeclareSignal<AddItemMessage>();
			Container.DeclareSignal<ShowStatus>();
			Container.DeclareSignal<HideStatus>();
			Container.DeclareSignal<CollectItems>();
			Container.DeclareSignal<TestSpawnPickable>();
			
			// ----- Interactable -----
			Container.DeclareSignal<UpdateInterfaceTree>();
			Container.DeclareSignal<UnregisterInteractable>();
			Container.DeclareSignal<RegisterInteractable>();
			Container.DeclareSignal<InteractableDescription.Signals.DescriptionClick>();
		}

		private void InstallHelpers()
		{
			// Spreadsheets
			Container.Bind<BuildZero>().FromComponentInHierarchy().AsSingle();
			// NonLazy builds the manager at container start even if nothing injects it;
			// BindInterfacesAndSelfTo also registers it under each interface it implements, which
			// is how Zenject finds its IInitializable or ITickable hooks.
			Container.BindInterfacesAndSelfTo<StepableManager>().AsSingle().NonLazy();
			
			// Setting
			Container.BindInterfacesAndSelfTo<GameSettings>().AsSingle().NonLazy();
			
			// Gui
			Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
			Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
			Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
			Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
			Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();

			// Spawner
			Container.BindInterfacesAndSelfTo<ObjectSpawnerManager>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<PickablesManager>().AsSingle();

			// Component
			Container.Bind<AudioPlayer>().FromComponentInHierarchy().AsSingle();
			Container.BindInterfacesAndSelfTo<SharkManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<TutorialManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<WorldTimeManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<InteractableManager>().AsSingle().NonLazy();
			Container.Bind<InteractableDescription.Controllers.DescriptionManager>().AsSingle().NonLazy();
		}

		private void InstallInventory()
		{
			Container.BindInterfacesAndSelfTo<Caster>().AsSingle();

			// These ten unconditional IActivity bindings give a consumer that injects
			// List<IActivity> one singleton of each, while a plain IActivity field would find
			// several matches and fail to resolve.
			Container.Bind<IActivity>().To<Survival.Activities.Swimming>().AsSingle();
			Container.Bind<IActivity>().To<Nothing>().AsSingle();
			Container.Bind<IActivity>().To<Survival.Activities.Consume>().AsSingle();
			Container.Bind<IActivity>().To<Build>().AsSingle();
			Container.Bind<IActivity>().To<Pickup>().AsSingle();
			Container.Bind<IActivity>().To<Hook>().AsSingle();
			Container.Bind<IActivity>().To<Spear>().AsSingle();
			Container.Bind<IActivity>().To<Axe>().AsSingle();
			Container.Bind<IActivity>().To<Pickaxe>().AsSingle();
			Container.Bind<IActivity>().To<Fishing>().AsSingle();
			// Station is offered only when the injection target is HudControlsManager, so no other
			// consumer can receive it; with no scope given, Zenject's default transient scope
			// applies.
			Container.Bind<IActivity>().To<Station>().WhenInjectedInto<HudControlsManager>();
			Container.BindInterfacesAndSelfTo<Arms>().AsSingle();
			
			Container.BindInterfacesAndSelfTo<SelectionManager>().AsSingle();
		}

		private void InstallPlayer()
		{
			Container.Bind<PlayerManager>().AsSingle();
			Container.Bind<ContainersFactory>().AsSingle();
			// Resolving here builds ContainersFactory at once, before later bindings exist, so the
			// storages below can be bound as ready-made instances.
			var containers = Container.Resolve<ContainersFactory>();
			// Each named storage is requested by ID, for example [Inject(Id = "belt")]; the second
			// arguments passed are 6, 20 and 4 for belt, backpack and equipment.
			Container.Bind<IStorage>().WithId("belt").FromInstance(containers.Container("belt", 6));
			Container.Bind<IStorage>().WithId("backpack").FromInstance(containers.Container("backpack", 20));
			Container.Bind<IStorage>().WithId("equipment").FromInstance(containers.Container("equipment", 4));
			// An unnamed IStorage that only CellContainer can receive, built by a second
			// Container("belt", 6) call; whether it is the same object as the "belt" binding is
			// decided by ContainersFactory.
			Container.Bind<IStorage>().FromInstance(containers.Container("belt", 6)).WhenInjectedInto<CellContainer>();
			Container.Bind<StackContainer>().AsSingle();
			Container.Bind<CellContainer>().AsSingle();
			Container.BindInterfacesAndSelfTo<PickableSpawner>().AsSingle();
			Container.BindInterfacesAndSelfTo<FloatingItemsManager>().AsSingle();
			Container.Bind<SharkController.Settings>().AsSingle();
			Container.Bind<HookDrawer>().FromComponentInHierarchy().AsSingle();
			Container.Bind<FishingDrawer>().FromComponentInHierarchy().AsSingle();
			Container.Bind<Shark>().FromComponentInHierarchy().AsSingle();
		}

		private void InstallGui()
		{
			InstallUi();
			InstallUx();
		}

		private void InstallUi()
		{
			Container.BindInterfacesAndSelfTo<UiPointer>().AsSingle();
			Container.BindInterfacesAndSelfTo<HudPanelManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<HudControlsManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<HudControlsManager.Transitions>().AsSingle();
			Container.BindInterfacesAndSelfTo<HudDamageManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<HudBeltManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<HudFishingBobber>().AsSingle();
			Container.Bind<Movement>().FromComponentInHierarchy().AsSingle();
			Container.Bind<ArmsDrawer>().FromComponentInHierarchy().AsSingle();
			Container.Bind<BuilderPreview>().FromComponentInHierarchy().AsSingle();
			Container.BindInterfacesAndSelfTo<Coordinates>().AsSingle();
			Container.BindInterfacesAndSelfTo<HorizontalPlane>().AsSingle();
			Container.BindInterfacesAndSelfTo<Building>().AsSingle();
			Container.BindInterfacesAndSelfTo<Construct.Model.Builder>().AsSingle();
			Container.BindInterfacesAndSelfTo<BuilderPreviewManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<PreviewFactory>().AsSingle();
		}

		private void InstallUx()
		{
			Container.BindInterfacesAndSelfTo<HealthManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<StatusSignals>().AsSingle();
			Container.BindInterfacesAndSelfTo<StatusManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<Survival.Models.PlayerStatus>().AsSingle();
			Container.BindInterfacesAndSelfTo<PauseManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<CraftingManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<BackpackManager>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<BackpackManager.Transitions>().AsSingle();
			// Three implementations share IBackpack, so consumers take them as a collection; these
			// bindings expose none of them by its concrete type.
			Container.Bind<IBackpack>().To<DragInventoryManager>().AsSingle();
			Container.Bind<IBackpack>().To<InventoryInfoManager>().AsSingle();
			Container.Bind<IBackpack>().To<ChestManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<ManufactureManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<ChristmasManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<ChristmasManager.Transitions>().AsSingle();
			Container.BindInterfacesAndSelfTo<FabricManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<CollectorManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<RecipesManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<CraftInfoManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<Survival.Controllers.StationManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<Survival.Controllers.StationManager.Transitions>().AsSingle();
			Container.BindInterfacesAndSelfTo<HudQuestManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<QuestSignals>().AsSingle();
			Container.BindInterfacesAndSelfTo<ExpirienceManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<DeathController>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<SaveGameManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<MovementController>().AsSingle();
			Container.BindInterfacesAndSelfTo<PlayerStatusManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<Consumator>().AsSingle();
			Container.BindInterfacesAndSelfTo<CraftingQueue>().AsSingle();
			Container.BindInterfacesAndSelfTo<ResourcesManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<QuestManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<ConsoleManager>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<InventoryObserver>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<Markers.HudMarkerManager>().AsSingle().NonLazy();
		}
		
		/// <summary>
		/// The first binding supplies a T to CodePoint&lt;T&gt; whenever it asks for
		/// IWindowManager, without changing what other consumers receive; the second builds
		/// CodePoint&lt;T&gt; at container start, so it exists even if nothing injects it.
		/// </summary>
		private void EnterTo<T>() where T : IWindowManager
		{
			Container.Bind<IWindowManager>().To<T>().WhenInjectedInto<CodePoint<T>>();
			Container.BindInterfacesAndSelfTo<CodePoint<T>>().AsSingle().NonLazy();
		}

		/// <summary>
		/// Unity calls this when the application quits; it passes that moment on to OnQuit
		/// subscribers.
		/// </summary>
		private void OnApplicationQuit() =>
			OnQuit.Invoke();

		/// <summary>
		/// Adds a Clear entry to this component's Inspector context menu that erases every
		/// PlayerPrefs key of the project, not just those this scene wrote.
		/// </summary>
		[ContextMenu("Clear")]
		private void ClearPrefs() =>
			PlayerPrefs.DeleteAll();
	}
}
