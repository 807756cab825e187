/*
 * Handles player death in one pass after subscribing to the Die signal in the constructor. It
 * reports analytics, marks the saved player dead with the cause and no respawn, saves, counts the
 * death, saves global statistics, then loads the GameOver scene.
 */
using Statistics.Models;
using Zenject;
using LoadLevelManager;

using Acme.Analytics;
using Survival.Signals;

using Statistics;
using Statistics.Signals;

using Quests;

namespace Survival.Controllers
{
	public class DeathController
	{
		private readonly LevelManager _levelManager;
		private readonly Die _die;
		private readonly AnalyticsManager _analytics;
		private readonly SaveGameManager _save;

		private readonly StatisticsManager _statisticsManager;
		private readonly QuestManager _questManager;
		
		private readonly StatisticsInc _statisticsInc;

		public DeathController( LevelManager levelManager, Die die, AnalyticsManager analytics, SaveGameManager save
		, StatisticsManager             statisticsManager, QuestManager              questManager
		, StatisticsInc                 statisticsInc)
		{
			_levelManager = levelManager;
			_die = die;
			_analytics = analytics;
			_save = save;

			_statisticsManager = statisticsManager;
			_questManager = questManager;
			
			_statisticsInc = statisticsInc;

			// Subscribing here means the handler is active as soon as the container constructs
			// this object.
			_die.Listen( OnDie );

		}

		private void OnDie( string kind )
		{
			_analytics.Event( "game.session.die", new System.Collections.Generic.Dictionary<string, object>
			{
				{ "reason", kind  }
			} );

			var player = _save.GetPlayer();
			player.IsDie = true;
			player.RespawnType = RespawnType.None;
            player.Death = kind;

			// The save is written before the scene change so the dead state persists.
			_save.Save();
			
			_statisticsInc.Fire( "player.death" );
			// Called after the death increment is fired so the global save follows it.
			_statisticsManager.SaveGlobal();

			_levelManager.LoadScene( "GameOver" );
		}
	}
}
