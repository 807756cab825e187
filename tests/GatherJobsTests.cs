/*
 * Tests gathering: hooking drifting items, the drift itself, picking up crates, felling palms,
 * barrel draws, the dublon chest's ad, fishing, the collector and item toasts. Floating picks a
 * drifting item and HookAt aims, throws and reels the hook at it through Game.Play. Crates and
 * palms are checked for their return after 54000 frames, and most tests end by searching the log
 * for any "Exception".
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Construct.Model;
using Containers.Controllers;
using Statistics;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	public class GatherJobsTests
	{
		/// <summary>
		/// Action has no verb, so the same path serves tap, press and release commands.
		/// </summary>
		const string Hud = "Canvas/HudPanelView/UIHudControlsPanel/", Action = Hud + "_actionButton";

		static int Count(string uid) => Game.Get<StackContainer>().Count(new ThingType(uid));

		/// <summary>
		/// An empty prefix matches any floating item; First throws if no item is floating yet, so
		/// tests play frames before calling this.
		/// </summary>
		static FloatingItemComponent Floating(string name) => Object.FindObjectsOfType<FloatingItemComponent>().First(i => i.IsFloating && i.name.StartsWith(name));

		// From the raft's centre: turn, throw the hook ahead of the item's drift, let it catch it and pull it in.
		static string HookAt(Component item)
		{
			// Aims 4 units behind the item in z, ahead of its drift toward negative z. The yaw is
			// measured from +z, and the stick turns for |yaw| / 6 frames. Example: p = (3, 0, 4)
			// gives 36.9 degrees, so 6 frames of turning; its distance of 5 over 7.07 gives a
			// force of 0.707, so the throw is held for 21 frames. The hook then flies for 150
			// frames and is reeled in for 250.
			var p = item.transform.position + new Vector3(0, 0, -4);
			var yaw = Math.Atan2(p.x, p.z) * 180 / Math.PI;
			var force = Mathf.Min(1, new Vector2(p.x, p.z).magnitude / 7.07f);
			return Game.Play($"stick Yaw {Math.Sign(yaw)}", $"frames {Math.Round(Math.Abs(yaw) / 6)}", "stick Yaw 0", "press " + Action,
				$"frames {Math.Round(force * 30)}", "release " + Action, "frames 150", "press " + Action, "frames 250", "release " + Action, "frames 5");
		}

		[Fact]
		public void HookPullsADriftingItemIntoTheInventory()
		{
			Game.Start();
			var log = Game.Play("frames 150");
			var item = Floating("");
			var uid = item.GetComponent<PickableComponent>().Uid;
			log += HookAt(item);
			// A destroyed Unity Object converts to false, so this asserts that the hooked item is
			// gone.
			Assert.False(item);
			Assert.True(Count(uid) > 0);
			Assert.Contains("_icon sprite=" + uid, Game.Screen());
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void DriftingItemsKeepBesideTheRaftMoveWithTheCurrentAndRetirePastTheDistance()
		{
			Game.Start();
			Game.Play("frames 150");
			var item = Floating("");
			var z = item.transform.position.z;
			Game.Play("frames 60");
			// Over 60 frames the item drifts 2 units toward negative z, checked to 2 decimal
			// places.
			Assert.Equal(z - 2, item.transform.position.z, 2);
			Game.Play("frames 1720");
			Assert.True(item.gameObject.activeSelf);
			Game.Play("frames 5");
			Assert.False(item.gameObject.activeSelf);
			// Passing true also finds inactive pooled items. Active ones must stay ahead of z -60
			// and inactive ones behind it, and all must keep between 2.4 and 8 from the centre
			// line in x.
			var pooled = Object.FindObjectsOfType<FloatingItemComponent>(true).Where(i => i.transform.parent == item.transform.parent).ToList();
			Assert.All(pooled, i => Assert.True(i.gameObject.activeSelf ? i.Position.z > -60.1f : i.Position.z < -60));
			Assert.All(pooled, i => Assert.InRange(Mathf.Abs(i.Position.x), 2.4f, 8f));
		}

		[Fact]
		public void PickupTakesTheCrateWithinReach()
		{
			Game.Start();
			Game.Play("frames 30", "stick Straight 1", "frames 60", "stick Straight 0", "frames 1");
			Assert.Contains("_actionImage sprite=function_icon_06", Game.Screen());
			var log = Game.Play("tap " + Action, "frames 10");
			Assert.Equal(1, Count("Rope"));
			Assert.Null(GameObject.Find("Crate(Clone)"));
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void APickedCrateComesBackHalfAnHourLater()
		{
			Game.Start();
			Game.Play("frames 30", "stick Straight 1", "frames 60", "stick Straight 0", "frames 1", "tap " + Action, "stick Straight -1", "frames 60", "stick Straight 0");
			Assert.Null(GameObject.Find("Crate(Clone)"));
			// The 54000 frames run with the crafting view open, and the view is closed before the
			// crate is looked for.
			var log = Game.Play("tap " + Hud + "_craftingButton", "frames 54000", "tap Canvas/UICraftingView/_close", "frames 1");
			Assert.NotNull(GameObject.Find("Crate(Clone)"));
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void FourAxeHitsFellThePalmForItsItemsAndItGrowsBackHalfAnHourLater()
		{
			Game.Start();
			Game.Play("frames 30");
			Game.Get<AddItem>().Fire("Axe", 1);
			var log = Game.Play("tap Canvas/HudPanelView/UIHudBeltPanel/_belt/UIItemCell(Clone)#6", "frames 40", "stick Yaw -1", "frames 10", "stick Yaw 0",
				"stick Straight 1", "frames 33", "stick Straight 0", "frames 2", "tap " + Action, "frames 40", "tap " + Action, "frames 40", "tap " + Action, "frames 40", "tap " + Action, "frames 40");
			Assert.Null(GameObject.Find("Palm(Clone)"));
			Assert.InRange(Count("PalmLeaf"), 2, 3);
			log += Game.Play("tap " + Hud + "_craftingButton", "frames 54000", "tap Canvas/UICraftingView/_close", "frames 1");
			Assert.NotNull(GameObject.Find("Palm(Clone)"));
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void ABarrelDrawsOnlyFromItemsItHasNotGivenAndStopsWhenNoneCanBeDrawn()
		{
			Game.Start();
			// Only Potato can be drawn, yet at least 2 entries are asked for. The 5-second Wait
			// fails the test if GetEntries keeps looking for another item instead of stopping.
			var barrel = (PickableContainer)Game.Get<ContainerGenerator>().Get("Barrel");
			barrel.Items.ForEach(i => i.Chance = i.Name == "Potato" ? 1 : 0);
			barrel.Min = 2;
			var draw = Task.Run(() => barrel.GetEntries().ToList());
			Assert.True(draw.Wait(5000));
			Assert.Equal("Potato", draw.Result[0].Uid);
		}

		[Fact]
		public void DublonChestButtonGrantsNothingWithoutAnAd()
		{
			Game.Start();
			// After 5620 frames a Dublon item is afloat; Floating would throw if none were.
			Game.Play("frames 5620");
			var log = HookAt(Floating("Dublon"));
			Assert.Contains(Hud + "_buttonDubli", Game.Screen());
			Assert.Contains("_dublonTime text=\"01:", Game.Screen());
			log += Game.Play("tap " + Hud + "_buttonDubli", "frames 5");
			Assert.Contains(Hud + "_buttonDubli", Game.Screen());
			Assert.Equal(0, Game.Get<SaveGameManager>().GetPlayer().Dublon);

			// The first tap, without this result set, granted nothing. Finished makes the next tap
			// pay 150 dublons and remove the button.
			PaidAdvertise.Next = AdvertiseResult.Finished;
			log += Game.Play("tap " + Hud + "_buttonDubli", "frames 5");
			var screen = Game.Screen();
			Assert.DoesNotContain(Hud + "_buttonDubli", screen);
			Assert.Contains("_itemAdd/_text text=\"+150 Dublons\"", screen);
			Assert.Equal(150, Game.Get<SaveGameManager>().GetPlayer().Dublon);
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void FishingRodCatchesAFishOnlyAtABite()
		{
			Game.Start();
			Game.Get<AddItem>().Fire("FishingRod", 1);
			var log = Game.Play("tap Canvas/HudPanelView/UIHudBeltPanel/_belt/UIItemCell(Clone)#6", "frames 40", "tap " + Action, "frames 60");
			Assert.Contains("UIFishingBobber/_bite", Game.Screen());
			// Of these three taps the test expects exactly one fish and one fishCaught statistic.
			log += Game.Play("tap " + Action, "frames 40", "tap " + Action, "frames 45", "tap " + Action, "frames 90");
			Assert.DoesNotContain("UIFishingBobber/_bobber", Game.Screen());
			Assert.Equal(1, Count("FishFresh"));
			Assert.Equal(1, Game.Get<StatisticsManager>().Get("player.fishCaught"));
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void CollectorCatchesDriftingItemsIntoItsCells()
		{
			Game.Start();
			var at = new Vector3(4, 0, 0);
			// The collector stands 4 units to the side; 300 frames let drifting items reach it
			// before the player turns and looks down to open its panel.
			Game.Get<Builder>().Create(Game.Get<Constructions>().Find("Collector"), Construct.Air.Center, at, at, Quaternion.identity);
			var log = Game.Play("frames 300", "stick Yaw 1", "frames 15", "stick Yaw 0", "stick Pitch -1", "frames 8", "stick Pitch 0", "frames 2", "tap " + Action, "frames 5");
			Assert.Contains("UICollectorPanel/_gridInput/UIDragItemCell(Clone)/_icon sprite=Plastic", Game.Screen());
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void GainedItemsToastOnTheConsoleAndADoneQuestSplashes()
		{
			Game.Start();
			// A short press throws the hook and a longer press reels it in. The regex accepts a
			// single-digit Plank toast on the console.
			var log = Game.Play("frames 60", "press " + Action, "frames 20", "release " + Action, "frames 60", "press " + Action, "frames 60");
			Assert.Matches("UIConsoleView/element0/_text text=\"\\+\\d Plank\"", Game.Screen());
			log += Game.Play("frames 100", "release " + Action, "tap Canvas/HudPanelView/UIHudQuestPanel/Quest0", "frames 5");
			Assert.Contains(Hud + "_itemAdd/_text text=\"Quest complete!\"", Game.Screen());
			Assert.DoesNotContain("Exception", log);
		}
	}
}
