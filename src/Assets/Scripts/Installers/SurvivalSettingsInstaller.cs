/*
 * Holds the survival game's Inspector-edited data as a ScriptableObject asset, and when its
 * installer runs, registers each serialized asset or settings object in the Zenject container by
 * its own type so other classes can inject it. PoolManager is the exception: it is instantiated
 * from a prefab on first use. The item prefabs are exposed only through IPrefabProvider. Each
 * status setting is wrapped in a new Status and bound separately, and the stations are handed the
 * items directly before installation ends. The read-only properties let code holding the asset
 * reach items, constructions and stations without the container.
 */
using Acme.Joys;
using Construct.Model;
using Other.ScriptableObject;
using Quests;
using Setting.ScriptableObject;
using Survival;
using Survival.Activities;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Ux;
using Things.Models;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Installers
{
	/// <summary>
	/// Adds Settings/Survival Settings to the asset creation menu, with SurvivalSettings as the
	/// default file name.
	/// </summary>
	[CreateAssetMenu( menuName = "Settings/Survival Settings", fileName = "SurvivalSettings" )]
	public class SurvivalSettingsInstaller : ScriptableObjectInstaller<SurvivalSettingsInstaller>
	{
		[Header("Player"), SerializeField] private JoysPlayer                                _player;
		[SerializeField]                   private MovementController.Settings               _motion;
		[SerializeField]                   private Status.Settings[]                         _stats;
		[SerializeField]                   private StartIngridients                          _startIngredient;
		[SerializeField]                   private PlayerLevels                              _playerLevels;

		[Header("Quests"), SerializeField] private QuestsDatabase _questsData;

		[Header("Inventory"), SerializeField] private Items                           _items;
		[SerializeField]                      private ArmsData                        _armsData;
		[SerializeField]                      private Pickables                       _pickables;
		[SerializeField]                      private ResourcesDataBase               _resources;
		[SerializeField]                      private Survival.Models.Stations        _stations;

		[Header("Buildings"), SerializeField] private Coordinates.Settings _construction;
		[SerializeField]                      private Constructions        _constructions;
		
		[Header("Floating"), SerializeField] private FloatingItemsManager.Settings _floating;
		[SerializeField]                     private PoolManager                   _pool;
		[SerializeField]                     private PickableSpawner.Settings      _spawner;
		[SerializeField]                     private ItemPrefabs                   _itemPrefabs;

		[SerializeField] private ContainerGenerator _containerGenerator;
		
		// --- Audio ---
		[SerializeField] private AudioMixer _mixer;

		[Header("Raycaster")]
		[SerializeField] private Pickup.Settings  _pickupSettings;
		[SerializeField] private Survival.Activities.Station.Settings _stationSettings;

        [Header("----- Time -----")] 
        [SerializeField] private WorldTime _worldTime;
        
        [Header("----- Graphics -----")]
        [SerializeField] private GraphicsSetting _graphics;
        
        [Header("----- Link -----")]
        [SerializeField] private DescriptionBase _descriptionBase;

		[Header("-----Christmas-----")]
		[SerializeField] private ChristmasGifts _christmasGifts;


		public override void InstallBindings()
		{
			// BindInstance registers each object under its declared type, so two fields of one
			// type here would give consumers two matches for that type.
			Container.BindInstance( _playerLevels );
			Container.BindInstance( _items );
			Container.BindInstance( _motion );
			Container.BindInstance( _startIngredient );
			Container.BindInstance( _questsData );
			Container.BindInstance( _player );
			Container.BindInstance( _construction );
			Container.BindInstance( _constructions );
			Container.BindInstance( _armsData );
			Container.BindInstance( _pickables );
			Container.BindInstance( _resources );
			Container.BindInstance( _stations );
			Container.BindInstance( _floating );

			// The prefab is instantiated on first resolve and its PoolManager component is used;
			// AsSingle hands that one copy to every consumer.
			Container.Bind<PoolManager>()
			         .FromComponentInNewPrefab( _pool )
			         .AsSingle();

			Container.BindInstance( _containerGenerator );
			// Consumers must request IPrefabProvider, because ItemPrefabs itself is not bound.
			Container.Bind<IPrefabProvider>().FromInstance( _itemPrefabs ).AsSingle();
			
			Container.BindInstance( _spawner );
			Container.BindInstance( _mixer );
			Container.BindInstance( _pickupSettings );
			Container.BindInstance( _stationSettings );
            Container.BindInstance( _worldTime );
            Container.BindInstance( _graphics );
            Container.BindInstance<DescriptionBase>( _descriptionBase );
            Container.BindInstance( _christmasGifts );

			// One Status per array entry, all bound under the same type, so consumers inject them
			// as a list; an empty array binds none.
			foreach ( Status.Settings stat in _stats )
				Container.BindInstance( new Status( stat ) );

			// Runs inside InstallBindings, so the stations receive the items during installation
			// rather than through later container injection.
			_stations.Inject( _items );
		}

		public Things.Models.Items       Items     => _items;
		public Constructions             Buildings => _constructions;
		public Survival.Models.Stations Stations  => _stations;
	}
}
