/*
 * Tests the HUD and the world it controls: belt and status display, sticks, belt selection, the
 * pause window and saved settings, status descriptions, day and night, markers, climbing and
 * doors, interface-tree updates, pause hiding and the experience panel. Each test starts a fresh
 * game, plays frames and commands, and reads the printed screen, whose lines take the form "path
 * attr=value". Some tests call signals and controllers from the container directly to set up a
 * state faster than by input.
 */
using Construct;
using Construct.Model;
using InteractableInterface.Signals;
using Markers.Signals;
using Markers.Models;
using Other;
using Other.Enums;
using Setting.Models;
using Survival.Ai;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Windows;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	public class HudJobsTests
	{
		const string Hud = "Canvas/HudPanelView/", Belt = Hud + "UIHudBeltPanel/_belt/UIItemCell(Clone)", Pause = "Canvas/UIPauseView/";

		[Fact]
		public void StartShowsStatusesBeltAndQuest()
		{
			Game.Start();
			var hud = Game.Play("frames 150", "screen");
			foreach (var shown in new[] { "UIHudStatusBar/Health", "UIHudStatusBar/Hunger", "UIHudStatusBar/Thirst", "UIHudQuestPanel/Quest0",
				"(Clone)/_icon sprite=Hook", "#2/_icon sprite=Hammer", "#3/_icon sprite=CupWater", "#4/_amount text=\"2\"", "#5/_icon sprite=Foundation" })
				Assert.Contains(shown, hud);
			// The health bar prints its size only once it is no longer full; 30 damage then draws
			// it at 70x100.
			Assert.DoesNotContain("_health size", hud);
			Game.Get<Damage>().Fire("Shark", 30);
			Assert.Contains("UIHudStatusBar/_health size=70x100", Game.Play("frames 1", "screen"));
			Assert.DoesNotContain("Exception", hud);
		}

		[Fact]
		public void SticksTurnLookMoveAndSwim()
		{
			Game.Start();
			var player = Game.Get<Movement>().transform;
			var camera = Camera.main.transform;
			Game.Play("frames 10", "stick Yaw 0.5", "stick Pitch -0.5", "frames 5", "stick Yaw 0", "stick Pitch 0", "frames 1");
			// Half a yaw stick for 5 frames turns the player; pitch -0.5 tilts the camera down,
			// which gives a positive x euler angle.
			Assert.InRange(player.eulerAngles.y, 1, 90);
			Assert.InRange(camera.localEulerAngles.x, 1, 90);
			var log = Game.Play("stick Straight 1", "frames 90", "stick Straight 0", "frames 20", "screen");
			Assert.True(Game.Get<Movement>().IsSwimming());
			Assert.True(Vector3.Distance(player.position, Vector3.zero) > 3);
			// While the player swims, the belt panel sits at y -500 and the action image is empty.
			Assert.Equal(-500, Object.FindObjectOfType<UIHudBeltPanel>().transform.localPosition.y);
			Assert.Contains("_actionImage sprite=icon-empty", log);
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void BeltTapSelectsTheCellAndTheActionFollowsItAndTheScreenState()
		{
			Game.Start();
			var cup = Game.Play("frames 10", "tap " + Belt + "#3", "frames 1", "screen");
			Assert.Contains("#3/_selected", cup);
			// Only the first cell's path has "(Clone)" directly before "/_selected", so this
			// checks that the first cell lost its selection.
			Assert.DoesNotContain("(Clone)/_selected", cup);
			Assert.Contains("_actionImage sprite=function_icon_07", cup);
			Assert.Contains("_actionImage sprite=function_icon_05", Game.Play("tap " + Belt, "frames 1", "screen"));
			Game.Get<ScreenStateChange>().Fire(ScreenState.Pause);
			Assert.Contains("_actionImage sprite=icon-empty", Game.Play("frames 1", "screen"));
			Game.Get<ScreenStateChange>().Fire(ScreenState.Gameplay);
			Assert.Contains("_actionImage sprite=function_icon_05", Game.Play("frames 1", "screen"));
		}

		[Fact]
		public void PauseWindowChangesAndSavesSettingsAndStopsTheWorld()
		{
			Game.Start();
			var language = Game.Get<GameSettings>().Language;
			Game.Play("frames 30", "tap " + Hud + "UIHudControlsPanel/_pauseButton", "frames 10");
			var status = Game.Get<PlayerStatus>();
			// Hunger, the shark's position and the number of pickables are taken while paused, and
			// they must not change during 450 paused frames.
			var (hunger, shark, items) = (status.Hunger.Value, Game.Get<Shark>().transform.position, Items());
			var paused = Game.Play("drag " + Pause + "_volume -50 0", "drag " + Pause + "_sensivity 20 0", "tap " + Pause + "_language",
				"tap " + Pause + "_vibrationOn", "tap " + Pause + "_graphicsOn", "frames 450", "screen");
			// The sliders show 0.5 and 0.7, while the reloaded settings give Sensitivity 1.2, so
			// the slider and the saved setting use different scales.
			foreach (var shown in new[] { "_volume value=0.5", "_sensivity value=0.7", Pause + "_vibrationOff", Pause + "_graphicsOff" })
				Assert.Contains(shown, paused);
			Assert.DoesNotContain("HudPanelView", paused);
			Assert.Equal((hunger, shark, items), (status.Hunger.Value, Game.Get<Shark>().transform.position, Items()));
			var back = Game.Play("tap " + Pause + "_close", "frames 450", "screen");
			Assert.Contains(Hud + "UIHudControlsPanel", back);
			// The leading newline matches the pause view's path only at the start of a screen
			// line.
			Assert.DoesNotContain("\nCanvas/UIPauseView", back);
			Assert.True(status.Hunger.Value < hunger && Items() > items && Game.Get<Shark>().transform.position != shark);
			Assert.DoesNotContain("Exception", paused + back);
			// keep reuses the same save folder, so the settings changed in the pause window must
			// come back from disk.
			Game.Start(keep: true);
			var settings = Game.Get<GameSettings>();
			Assert.Equal((0.5f, false, false), (settings.Volume, settings.Vibration, settings.Graphics));
			Assert.Equal(1.2f, settings.Sensitivity, 3);
			Assert.NotEqual(language, settings.Language);
		}

		[Fact]
		public void TappedStatusIconShowsItsDescriptionUntilTappedAgain()
		{
			Game.Start();
			const string Bar = "tap " + Hud + "UIHudStatusBar/", Pop = "Canvas/SimpleDescription/";
			var hunger = Game.Play("frames 10", Bar + "Hunger", "screen");
			Assert.Contains(Pop + "_title text=\"Hunger\"", hunger);
			Assert.Contains("_text text=\"Eat to keep it up, or your health falls.\"", hunger);
			var thirst = Game.Play(Bar + "Thirst", "screen");
			Assert.Contains(Pop + "_title text=\"Thirst\"", thirst);
			Assert.Contains("_text text=\"Drink fresh water to keep it up, or your health falls.\"", thirst);
			Assert.DoesNotContain("Canvas/SimpleDescription", Game.Play(Bar + "Thirst", "screen"));
		}

		static int Items() => Object.FindObjectsOfType<PickableComponent>().Length;

		[Fact]
		public void WorldTimeAdvancesAndTurnsDayToNightAndBack()
		{
			Game.Start();
			var player = Game.Get<SaveGameManager>().GetPlayer();
			var time = Game.Get<WorldTimeManager>();
			Game.Play("frames 30");
			// 30 frames advance the world time by about 1. Setting 599.5 crosses into night, and
			// setting 899.5 wraps the time to between 0 and 1 and returns to day.
			Assert.InRange(player.CurrentWorldTime, 0.9f, 1.1f);
			Assert.Equal(DayState.Day, time.State);
			player.CurrentWorldTime = 599.5f;
			Game.Play("frames 30");
			Assert.Equal(DayState.Night, time.State);
			player.CurrentWorldTime = 899.5f;
			Game.Play("frames 30");
			Assert.Equal(DayState.Day, time.State);
			Assert.InRange(player.CurrentWorldTime, 0, 1);
		}

		[Fact]
		public void StationAndSharkMarkersShowOnTheHudAndTheStationMarkerOpensIt()
		{
			Game.Start();
			Game.Play("frames 10");
			var (builder, list) = (Game.Get<Builder>(), Game.Get<Constructions>());
			builder.Create(list.Find("Grill"), Air.Center, new Vector3(0, 0, 1.5f), new Vector3(0, 0, 1.5f), Quaternion.identity);
			builder.Create(list.Find("WoodenFoundation"), Air.Ground, new Vector3(2, 0, 0), new Vector3(2, 0, 0), Quaternion.identity);
			var markers = Game.Play("frames 2", "screen");
			Assert.Contains("UIHudMarkerView/UIMarkerPanel(Clone)/_sprite sprite=Grill", markers);
			Game.Get<Shark>().OnEvent();
			markers += Game.Play("frames 1200", "screen");
			// The shark's marker is the second marker panel, so the unsuffixed path tapped below
			// opens the Grill.
			Assert.Contains("UIHudMarkerView/UIMarkerPanel(Clone)#2/_sprite sprite=fin_quest", markers);
			Assert.DoesNotContain("Exception", markers);
			var station = Game.Play("tap " + Hud + "UIHudMarkerView/UIMarkerPanel(Clone)", "frames 30", "screen");
			Assert.Contains("UIManufacturePanel/_headerLabel text=\"Grill\"", station);
		}

		[Fact]
		public void SwimmerClimbsBackOntoTheRaftThenUpALadderPastADoorThatOpensAndCloses()
		{
			Game.Start();
			var player = Game.Get<Movement>().transform;
			var log = Game.Play("frames 10", "stick Straight 1", "frames 90", "stick Straight 0", "frames 20");
			Assert.True(Game.Get<Movement>().IsSwimming());
			log += Game.Play("stick Straight -1", "frames 90", "stick Straight 0", "frames 10");
			// Back on the raft, the player stands at y 0.1.
			Assert.Equal(0.1f, player.position.y, 3);
			var (builder, list) = (Game.Get<Builder>(), Game.Get<Constructions>());
			builder.Create(list.Find("Ladder"), Air.Center, new Vector3(0, 0, 2), new Vector3(0, 0, 2), Quaternion.identity);
			// The door is placed at z -1 beside the player; child 0 is its moving leaf, which
			// stands at 90 degrees while the player is near and returns to rest once the player
			// has climbed above y 2.
			var door = builder.Create(list.Find("Door"), Air.Top | Air.Left | Air.Right | Air.Bottom, new Vector3(0, 0, -1), new Vector3(0, 0, -1), Quaternion.Euler(0, 90, 0)).transform.GetChild(0);
			log += Game.Play("frames 20");
			Assert.Equal(90, door.localEulerAngles.y, 0);
			log += Game.Play("stick Straight 1", "frames 60", "stick Straight 0", "frames 20");
			Assert.True(player.position.y > 2 && Quaternion.Angle(door.localRotation, Quaternion.identity) < 1);
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void MarkersAddedOrRemovedWhileTheHudIsHiddenOrHidingUpdateTheInterfaceTreeOnceItShows()
		{
			Game.Start();
			Game.Play("frames 10");
			var trees = 0;
			Game.Get<UpdateInterfaceTree>().Listen(() => trees++);
			var (add, remove) = (Game.Get<ListenMarker>(), Game.Get<UnlistenMarker>());
			var (one, two) = (new Marker("One", "Grill", new Vector3(0, 0, 5), 1), new Marker("Two", "Grill", new Vector3(0, 0, -5), 1));
			// Counts UpdateInterfaceTree fires over one pause and close. noise is the count for an
			// empty pause, and each marker change must add exactly one to it.
			int Paused(System.Action during)
			{
				var before = trees;
				Game.Play("tap " + Hud + "UIHudControlsPanel/_pauseButton", "frames 5");
				during();
				Game.Play("tap " + Pause + "_close", "frames 30");
				return trees - before;
			}
			var noise = Paused(() => { });
			Assert.Equal(noise + 1, Paused(() => add.Fire(one)));
			Assert.Equal(noise + 1, Paused(() => remove.Fire(one)));
			// No frame runs between this Fire and the next Paused, so its one update lands inside
			// that window.
			add.Fire(two);
			Assert.Equal(noise + 1, Paused(() => { }));
			var shown = trees;
			remove.Fire(two);
			Game.Play("frames 2");
			Assert.Equal(shown + 1, trees);
		}

		[Fact]
		public void HidingThePauseWindowCompletesOnce()
		{
			Game.Start();
			Game.Play("frames 10", "tap " + Hud + "UIHudControlsPanel/_pauseButton", "frames 30");
			var completed = 0;
			// The window is already open, so this Hide must call its callback exactly once within
			// 30 frames.
			Game.Get<PauseManager>().Hide(() => completed++);
			Game.Play("frames 30");
			Assert.Equal(1, completed);
		}

		[Fact]
		public void ExperienceGainedAfterAPauseThatCutItsShowingShortStillShows()
		{
			Game.Start();
			Game.Play("frames 10");
			var panel = Object.FindObjectOfType<UIExpiriencePanel>();
			var entry = new GameObject("Entry").AddComponent<Text>();
			entry.transform.SetParent(panel.transform, false);
			entry.gameObject.SetActive(false);
			// Replaces the panel's private _objects with a single hidden Text so that the panel's
			// output can be read; if the field is renamed, GetField returns null and this throws.
			typeof(UIExpiriencePanel).GetField("_objects", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, new[] { entry });
			Game.Get<AddExpirience>().Fire(5);
			Game.Play("tap " + Hud + "UIHudControlsPanel/_pauseButton", "frames 5", "tap " + Pause + "_close", "frames 30");
			Game.Get<AddExpirience>().Fire(7);
			Game.Play("frames 1");
			Assert.Equal(("+ 7", true), (entry.text, entry.gameObject.activeSelf));
		}
	}
}
