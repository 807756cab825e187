// Loads and saves the game: the player (through PlayerManager) with its containers, statuses and position, the raft, the quests, the tutorial and the statistics (launches, play time).
using System;
using System.Collections.Generic;
using Construct.Model;
using Containers.Controllers;
using Installers;
using LoadLevelManager.Signals;
using Quests;
using Save.Models;
using Statistics;
using Statistics.Signals;
using Survival.Models;
using Survival.Views;
using Things.Models;
using UnityEngine;

namespace Survival.Controllers
{
	/// <summary>
	/// Sets up the player record when it is built. Save does nothing until Load has run once. Save
	/// is called by the UnLoadLevel signal and by SurvivalInstaller.OnQuit, and Dispose removes
	/// both of those hooks and the tutorial handler.
	/// </summary>
	public class SaveGameManager : IDisposable
	{
		private readonly PlayerManager _players;
		private readonly Builder _builder;
		private readonly QuestManager _quests;
		private readonly TutorialManager _tutorial;
		private readonly StackContainer _inventory;
		private readonly StartIngridients _start;
		private readonly UnLoadLevel _unLoadLevel;
		private readonly StatisticsManager _statistics;
		private readonly StatisticsInc _inc;
		private readonly StatisticsAdd _add;
		private readonly PlayerStatus _status;
		private readonly Movement _movement;
		private readonly bool _isNew;
		private bool _loaded;
		/// <summary>
		/// Marks where the next play-time chunk starts. For example, a first save at Time.time 100
		/// with _time 40 adds 60 seconds to "player.gameTime", then moves _time to 100 so those
		/// seconds are not counted again.
		/// </summary>
		private float _time = Time.time;

		public SaveGameManager(PlayerManager players, Builder builder, QuestManager quests, TutorialManager tutorial,
			StackContainer inventory, StartIngridients start, UnLoadLevel unLoadLevel, StatisticsManager statistics, StatisticsInc inc, StatisticsAdd add,
			PlayerStatus status, Movement movement)
		{
			_status = status;
			_movement = movement;
			_statistics = statistics;
			_inc = inc;
			_add = add;
			_players = players;
			_builder = builder;
			_quests = quests;
			_tutorial = tutorial;
			_inventory = inventory;
			_start = start;
			_unLoadLevel = unLoadLevel;
			_isNew = _players.IsNewPlayer;
			if (_isNew)
			{
				// The previous record is read before Create replaces it, so dublons, the tutorial
				// flag and items kept from a death carry over into the fresh record.
				var old = _players.GetPlayerJson();
				var player = _players.Create();
				if (old != null)
				{
					player.Dublon = old.Dublon;
					player.IsDoneTutorial = old.IsDoneTutorial;
					player.SavedItems = old.SavedItems;
				}
			}

			_tutorial.OnDoneTutorial += OnDoneTutorial;
			_unLoadLevel.Listen(Save);
			SurvivalInstaller.OnQuit += Save;
		}

		public PlayerJson GetPlayer()
		{
			return _players.GetPlayerJson();
		}

		public void Load()
		{
			var player = GetPlayer();
			if (_isNew)
			{
				// A new player starts with the configured belt and backpack items and with no
				// quests.
				Put(_start.Belt);
				Put(_start.Backpack);
				_quests.Clear();
			}

			Put(player.SavedItems);
			// Items put back once are cleared from the record, so they are not given again on the
			// next load.
			player.SavedItems = null;
			// Health, hunger, thirst and position are restored only for a continuing player who
			// did not die. After a death, the scene's starting values and position stay in place.
			if (!_isNew && !player.IsDie)
			{
				_status.Health.SetValue(player.Health);
				_status.Hunger.SetValue(player.Hunger);
				_status.Thirst.SetValue(player.Thirst);
				_movement.transform.position = player.Position;
			}

			player.IsDie = false;
			_builder.Load();
			_quests.Load();
			// The tutorial restarts only for a new player who never finished it. Everyone else
			// gets the saved tutorial state.
			if (_isNew && !player.IsDoneTutorial)
			{
				_tutorial.Start();
			}
			else
			{
				_tutorial.Load();
			}

			_loaded = true;
			_inc.Fire("player.gameLaunch");
		}

		public void Save()
		{
			// This guard keeps an unload or quit that happens before Load from writing the scene's
			// unloaded state over the save.
			if (!_loaded)
			{
				return;
			}

			_add.Fire("player.gameTime", Time.time - _time);
			_time = Time.time;
			var player = GetPlayer();
			player.Health = _status.Health.Value;
			player.Hunger = _status.Hunger.Value;
			player.Thirst = _status.Thirst.Value;
			player.Position = _movement.transform.position;
			_players.Save();
			_builder.Save();
			_quests.Save();
			_statistics.SaveLocal();
		}

		private void Put(IEnumerable<Ingredient> items)
		{
			// Skips a missing list, such as SavedItems after it has been cleared.
			if (items == null)
			{
				return;
			}

			foreach (var item in items)
			{
				_inventory.Put(item.Thing, item.Amount);
			}
		}

		private void OnDoneTutorial()
		{
			GetPlayer().IsDoneTutorial = true;
		}

		public void Dispose()
		{
			_tutorial.OnDoneTutorial -= OnDoneTutorial;
			_unLoadLevel.Unlisten(Save);
			SurvivalInstaller.OnQuit -= Save;
		}
	}
}
