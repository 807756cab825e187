/*
 * Covers the life cycle: hunger and thirst falling and hurting health, death by the shark and the
 * GameOver windows, respawn by video or dublon, the boxes of a new game, the map, and statistics.
 * It also checks that a save restores inventory, raft, quests and statistics after "quit" and
 * `Game.Start(keep: true)`. Helpers produce one set of progress and one death so that different
 * tests can bring them back through different routes.
 */
using System;
using Construct;
using Construct.Model;
using Quests;
using Quests.Enums;
using Statistics;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LifeJobsTests
	{
		/// <summary>
		/// `Close` and `Next` already carry the "tap " verb. `Belt` and `Bar` are path prefixes.
		/// </summary>
		const string Belt = "Canvas/HudPanelView/UIHudBeltPanel/_belt/UIItemCell(Clone)", Bar = "Canvas/HudPanelView/UIHudStatusBar/",
			Close = "tap Canvas/UIUpdatesAnnounceView/_close", Next = "tap Canvas/StatisticsWindowView/_next";

		// The shark's bite (the game's own damage signal) kills the player; the GameOver scene opens.
		static string Die()
		{
			Game.Get<Damage>().Fire("Shark", 100);
			return Game.Play("frames 30", "screen");
		}

		// Things to bring back: planks in the belt, a raft section, the first quest finished.
		static void Progress()
		{
			Game.Play("frames 200");
			Game.Get<AddItem>().Fire("Plank", 3);
			// `FindSafe` hands the construction back through its out parameter, and it is then
			// built on the ground at x = 2.
			Game.Get<Constructions>().FindSafe("WoodenFoundation", out var foundation);
			Game.Get<Builder>().Create(foundation, Air.Ground, new Vector3(2, 0, 0), new Vector3(2, 0, 0), Quaternion.identity);
			// `SaveQuitAndStartAgain` reads this value back as a local total of 2 after the
			// reload.
			Game.Get<StatisticsAdd>().Fire("hook.dropDistance", 2);
		}

		/// <summary>
		/// Belt cell #6 must show the 3 planks added by `Progress`, and the first belt cell must
		/// show 1. The foundation must exist in the scene, and Tutorial01 must be finished.
		/// </summary>
		static void AssertBack(string screen)
		{
			Assert.Contains(Belt + "#6/_amount text=\"3\"", screen);
			Assert.Contains(Belt + "/_amount text=\"1\"", screen);
			Assert.NotNull(GameObject.Find("Construction/WoodenFoundation(Clone)"));
			Assert.Equal(QuestState.Finished, Game.Get<QuestManager>().Get("Tutorial01").State);
			Assert.DoesNotContain("Exception", screen);
		}

		/// <summary>
		/// After 7000 frames only thirst is low enough to show its restore button. Tapping it logs
		/// "Result: NotLoaded" and leaves thirst unchanged. After 6000 more frames thirst reaches
		/// 0, and the health bar width must be the health value paired with a height of 100.
		/// </summary>
		[Fact]
		public void HungerAndThirstFallHurtAtZeroAndTheRestoreButtonFindsNoAd()
		{
			Game.Start();
			var status = Game.Get<PlayerStatus>();
			var low = Game.Play("frames 7000", "screen");
			var thirst = status.Thirst.Value;
			Assert.Contains(Bar + "_restoreThirst", low);
			Assert.DoesNotContain(Bar + "_restoreHunger", low);
			Assert.Contains("Result: NotLoaded", Game.Play("tap " + Bar + "_restoreThirst", "frames 10"));
			Assert.Equal(thirst, status.Thirst.Value);
			var hurt = Game.Play("frames 6000", "screen");
			Assert.Equal(0, status.Thirst.Value);
			Assert.Contains(Bar + "_health size=" + status.Health.Value + "x100", hurt);
			Assert.DoesNotContain("Exception", low + hurt);
		}

		/// <summary>
		/// The video respawn window shows 100 dublons for both the player and the respawn price,
		/// without logging `player.respawn`. Choosing a new game opens the boxes, where Plastic is
		/// revealed, and restarting leads to the Map scene. The reload then finds the Plastic in
		/// belt cell #6 and 0 dublons.
		/// </summary>
		[Fact]
		public void DeathOpensGameOverAndANewGameGoesThroughTheBoxesToTheMap()
		{
			Game.Start();
			Game.Play("frames 30");
			Die();
			Assert.Contains("_heading text=\"THE SHARK GOT YOU\"", Game.Play(Close, "frames 30", "screen"));
			var respawn = Game.Play(Next, "frames 30", "tap Canvas/RespawnWindowView/_respawnByVideo", "screen");
			Assert.Contains("_dublonPlayer text=\"100\"", respawn);
			Assert.Contains("_dublonRespawn text=\"100\"", respawn);
			Assert.DoesNotContain("player.respawn", respawn);
			var boxes = Game.Play("tap Canvas/RespawnWindowView/_newGame", "frames 60", "tap Canvas/BoxesWindowView/_container/New Game Object/BoxView(Clone)/_button",
				"screen", "tap Canvas/BoxesWindowView/_restart", "frames 60");
			Assert.Contains("New Game Object/BoxView(Clone)/_item sprite=Plastic", boxes);
			Assert.Equal("Map", Player.ActiveScene);
			Game.Start(keep: true);
			var again = Game.Play("frames 30", "screen");
			Assert.Contains(Belt + "#6/_icon sprite=Plastic", again);
			Assert.Contains(Belt + "/_amount text=\"1\"", again);
			Assert.Equal(0, Game.Get<SaveGameManager>().GetPlayer().Dublon);
			Assert.DoesNotContain("Exception", respawn + boxes + again);
		}

		/// <summary>
		/// The box button is tapped twice in a row. After the reload the Plastic count must be 3.
		/// </summary>
		[Fact]
		public void AnOpenedBoxTappedAgainSavesItsItemOnce()
		{
			Game.Start();
			Game.Play("frames 30");
			Die();
			var box = "tap Canvas/BoxesWindowView/_container/New Game Object/BoxView(Clone)/_button";
			Game.Play(Close, Next, "frames 30", "tap Canvas/RespawnWindowView/_newGame", "frames 60", box, box, "tap Canvas/BoxesWindowView/_restart", "frames 60");
			Game.Start(keep: true);
			Assert.Equal(3, Game.Get<Containers.Controllers.StackContainer>().Count(new Things.Models.ThingType("Plastic")));
		}

		/// <summary>
		/// Holds Pitch at 1 and Yaw at −0.5 for 30 frames, then releases both. The camera must
		/// settle at exactly (10, 30, −15).
		/// </summary>
		[Fact]
		public void TheMapButtonOpensTheMapAndTheSticksPanIt()
		{
			Game.Start();
			var map = Game.Play("frames 30", "tap Canvas/HudPanelView/UIHudControlsPanel/_mapButton", "frames 1", "stick Pitch 1", "stick Yaw -0.5", "frames 30",
				"stick Pitch 0", "stick Yaw 0", "frames 30", "screen");
			Assert.Equal("Map", Player.ActiveScene);
			Assert.Contains("Camera position=(10.00, 30.00, -15.00)", map);
		}

		/// <summary>
		/// The stick moves the player for 20 frames, so the saved camera position differs from the
		/// start. The tuple checks in one go that thirst was 99 before quitting and that both
		/// thirst and position come back unchanged.
		/// </summary>
		[Fact]
		public void SaveQuitAndStartAgainBringsBackInventoryRaftQuestsAndStatistics()
		{
			Game.Start();
			Progress();
			Game.Play("stick Straight 1", "frames 20", "stick Straight 0", "frames 1");
			var (thirst, position) = (Game.Get<PlayerStatus>().Thirst.Value, Camera.main.transform.position);
			Game.Play("quit");
			Game.Start(keep: true);
			AssertBack(Game.Play("frames 30", "screen"));
			Assert.Equal((99, thirst, position), (thirst, Game.Get<PlayerStatus>().Thirst.Value, Camera.main.transform.position));
			var statistics = Game.Get<StatisticsManager>();
			// Two `Game.Start` calls mean two recorded launches.
			Assert.Equal(2, statistics.Get("player.gameLaunch"));
			Assert.Equal(2, statistics.GetLocalEntry("hook.dropDistance").Total);
		}

		/// <summary>
		/// Three resources are counted before the death. The game time total rounds to 1 after the
		/// death, yet the reloaded GameOver scene must still show it as "0" next to a resource
		/// count of 3.
		/// </summary>
		[Fact]
		public void StatisticsAreCountedSavedAndShownOnTheGameOverWindow()
		{
			Game.Start();
			Game.Play("frames 30");
			Game.Get<StatisticsAdd>().Fire("resource.collected.all", 3);
			Die();
			Assert.Equal(1, Math.Round(Game.Get<StatisticsManager>().GetLocalEntry("player.gameTime").Total));
			Game.Start(keep: true, scene: "GameOver");
			var over = Game.Play("frames 30", Close, "frames 30", "screen");
			Assert.Contains("StatisticsWindowView/_resource text=\"3\"", over);
			Assert.Contains("StatisticsWindowView/_gameTime text=\"0\"", over);
		}

		/// <summary>
		/// After the local value is saved into the global statistics and the local ones are
		/// cleared, `GetEntry` must return the global entry unchanged: total 4 from one addition,
		/// so average 4.
		/// </summary>
		[Fact]
		public void AKeyWithOnlyGlobalStatisticsGivesTheGlobalEntryAsItIs()
		{
			Game.Start();
			Game.Play("frames 1");
			var statistics = Game.Get<StatisticsManager>();
			Game.Get<StatisticsAdd>().Fire("hook.dropDistance", 4);
			statistics.SaveGlobal();
			statistics.ClearLocal();
			var entry = statistics.GetEntry("hook.dropDistance");
			Assert.Equal((4d, 1, 4d), (entry.Total, entry.Count, entry.Average));
		}

		/// <summary>
		/// Four resources are counted, then there is a death, a dublon respawn and a second death.
		/// The window must show 4, not the doubled 8.
		/// </summary>
		[Fact]
		public void ASecondDeathAfterADublonRespawnShowsTheResourcesOnce()
		{
			Game.Start();
			Game.Play("frames 30");
			Game.Get<StatisticsAdd>().Fire("resource.collected.all", 4);
			Die();
			Game.Play(Close, Next, "frames 30", "tap Canvas/RespawnWindowView/_respawnByDublon", "frames 30");
			Die();
			Assert.Contains("StatisticsWindowView/_resource text=\"4\"", Game.Play(Close, "frames 30", "screen"));
		}

		/// <summary>
		/// The update announce view covers the statistics window at first. The _more button must
		/// log an `OpenURL` call. Closing the announce view leaves the statistics window with its
		/// next button and no announce header.
		/// </summary>
		[Fact]
		public void GameOverAnnouncesTheUpdateWithItsTextsAndSocialLink()
		{
			Game.Start();
			var announce = Die();
			Assert.Contains("UIUpdatesAnnounceView/_header text=\"Update\"", announce);
			Assert.Contains("UIUpdatesAnnounceView/_text text=\"Version 1.0 is out.\"", announce);
			Assert.DoesNotContain("StatisticsWindowView", announce);
			var back = Game.Play("tap Canvas/UIUpdatesAnnounceView/_more", Close, "frames 30", "screen");
			Assert.Contains("OpenURL: https://example.com/raft", back);
			Assert.Contains("Canvas/StatisticsWindowView/_next", back);
			Assert.DoesNotContain("_header text=", back);
		}

		/// <summary>
		/// After 200 frames health is still 100 and the other two values have fallen by 1 each. A
		/// pause holds thirst at 99 for 300 frames. With thirst forced to 0, 60 frames take 2
		/// health and thirst stays at 0. `Apply(50)` on 98 health stops at the cap of 100.
		/// </summary>
		[Fact]
		public void StatusFallsOnItsDelayHoldsWhilePausedAndHurtsHealthAtZero()
		{
			Game.Start();
			var status = Game.Get<PlayerStatus>();
			Game.Play("frames 200");
			Assert.Equal((100, 99, 99), (status.Health.Value, status.Hunger.Value, status.Thirst.Value));
			Game.Get<Pause>().Fire(true);
			Game.Play("frames 300");
			Assert.Equal(99, status.Thirst.Value);
			Game.Get<Pause>().Fire(false);
			status.Thirst.SetValue(0);
			Game.Play("frames 60");
			Assert.Equal((98, 0), (status.Health.Value, status.Thirst.Value));
			status.Health.Apply(50);
			Assert.Equal(100, status.Health.Value);
		}

		/// <summary>
		/// The same progress as the save test must come back through death and a dublon respawn
		/// instead of a quit, with full health and the dublons spent.
		/// </summary>
		[Fact]
		public void PlayerRaftAndQuestsComeBackThroughGameOverAndADublonRespawn()
		{
			Game.Start();
			Progress();
			Die();
			AssertBack(Game.Play(Close, Next, "frames 30", "tap Canvas/RespawnWindowView/_respawnByDublon", "frames 30", "screen"));
			Assert.Equal(100, Game.Get<PlayerStatus>().Health.Value);
			Assert.Equal(0, Game.Get<SaveGameManager>().GetPlayer().Dublon);
		}
	}
}
