/*
 * Owns the player's save record: the constructor loads it from the data service and, if one
 * exists, restores containers from it. Save writes the container state back into the record before
 * storing it.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Containers.Models;
using Save.Models;

namespace Survival.Controllers
{
	public class PlayerManager
	{
		private readonly IDataService _dataService;
		private readonly ContainersFactory _container;
		private PlayerJson _player;

		public PlayerManager(IDataService dataService, ContainersFactory container)
		{
			_dataService = dataService;
			_container = container;
			Initialize();
		}

		private void Initialize()
		{
			// Null when nothing is stored, until Create makes a fresh record.
			_player = _dataService.GetObject<PlayerJson>("Player.Data");
			if (_player != null)
			{
				_container.Load(_player);
			}
		}

		public void Save()
		{
			_container.Save(_player);
			_dataService.SetObject("Player.Data", _player);
		}

		public void RemoveAllContainers()
		{
			_player.Containers = new List<StorageJson>();
			_player.Entries = null;
			_container.RemoveAllContainers();
		}

		public PlayerJson GetPlayerJson()
		{
			return _player;
		}

		public PlayerJson Create()
		{
			_player = new PlayerJson();
			return _player;
		}

		public bool IsNewPlayer
		{
			// && binds tighter than ||, so this is true when there is no record or when the player
			// died with a NewGame respawn.
			get { return _player == null || _player.IsDie && _player.RespawnType == RespawnType.NewGame; }
		}
	}
}
