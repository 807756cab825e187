/*
 * Drives the game through text commands (taps on UI paths, stick axes and frame counts) and checks
 * building, breaking and the Christmas tree. The checks read item counts from StackContainer,
 * statistics, constructions in the scene and the printed screen. Items are injected with the
 * AddItem signal, so each test depends on the fresh save that Game.Start makes. StartAndBuild
 * places the first foundation, and Use selects a belt cell and presses the action button; most
 * tests finally search the joined log for any "Exception".
 */
using System.Linq;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Construct;
using Construct.Model;
using Containers.Controllers;
using Statistics;
using Statistics.Signals;
using Survival.Ai;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	public class BuildJobsTests
	{
		/// <summary>
		/// Belt and Act are complete tap commands, while Inv and Tree are path prefixes that the
		/// tests finish with a child name. A "#n" suffix picks a later sibling of the same name:
		/// the screens in HudJobsTests show the bare belt path as the first cell and "#2" as the
		/// next one.
		/// </summary>
		const string Belt = "tap Canvas/HudPanelView/UIHudBeltPanel/_belt/UIItemCell(Clone)", Act = "tap Canvas/HudPanelView/UIHudControlsPanel/_actionButton",
			Inv = "Canvas/UIBackpackView/_main/UIInventoryPanel/", Tree = "Canvas/UIBackpackView/_secondary/UIChristmasPanel/";

		static int Count(string uid) => Game.Get<StackContainer>().Count(new ThingType(uid));
		static double Stat(string key) => Game.Get<StatisticsManager>().Get(key);
		static ConstructionInstance[] Built() => Object.FindObjectsOfType<ConstructionInstance>();

		// From the start: the belt's Foundation, the look down at the raft's edge, the action button (the hammer's draw ends first).
		static string StartAndBuild(params string[] before)
		{
			Game.Start();
			// The lines in before run right after the start and ahead of the build steps, so a
			// caller can turn first and put the foundation elsewhere, as the pickaxe test does
			// with a 15-frame yaw.
			return Game.Play(before.Concat(new[] { "frames 30", Belt + "#5", "stick Pitch -1", "frames 13", "stick Pitch 0", "frames 30", Act, "frames 40" }).ToArray());
		}

		/// <summary>
		/// cell is a suffix such as "#6", or empty for the first cell. After selecting it, the
		/// action button is tapped times times with 40 frames after each tap, so times 0 only
		/// selects the cell.
		/// </summary>
		static string Use(string cell, int times)
		{
			var log = Game.Play(Belt + cell, "frames 40");
			for (var i = 0; i < times; i++)
				log += Game.Play(Act, "frames 40");
			return log;
		}

		[Fact]
		public void HammerBuildsAFoundationAtTheAimAndAStationOnIt()
		{
			var log = StartAndBuild();
			// The foundation lands two units ahead of the origin, where the look down aims.
			// Single() also fails if more than one construction exists.
			Assert.Equal(new Vector3(0, 0, 2), Built().Single().transform.position);
			Assert.Equal(1, Count("Foundation"));
			Assert.Equal(1, Stat("build.item.Foundation"));
			// The chest comes from the signal rather than from crafting. Placing it empties it
			// from the stack and registers it as a station, which StationManager finds by its
			// UIStationComponent Uid.
			Game.Get<AddItem>().Fire("Chest", 1);
			log += Use("#6", 1) + Game.Screen();
			var chest = Built().Single(b => b.Element == "Chest");
			Assert.Equal(0, Count("Chest"));
			Assert.NotNull(Game.Get<StationManager>().FindInstance(chest.GetComponent<Survival.Components.UIStationComponent>().Uid));
			Assert.Contains("UIHudMarkerView/UIMarkerPanel(Clone)/_sprite sprite=Chest", log);
			Assert.Contains("_actionImage sprite=function_icon_06", log);
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void PickaxeMinesTheRockFromTheRaftAndFourAxeHitsBreakTheSectionForHalfItsRecipe()
		{
			var log = StartAndBuild("stick Yaw 1", "frames 15", "stick Yaw 0");
			log += Game.Play("stick Straight 1", "frames 30", "stick Straight 0", "frames 5", Act, "frames 40");
			Assert.Equal(2, Built().Length);
			Game.Get<AddItem>().Fire("Pickaxe", 1);
			Game.Get<AddItem>().Fire("Axe", 1);
			log += Game.Play("stick Straight 1", "frames 38", "stick Straight 0", "stick Sideways 1", "frames 12", "stick Sideways 0", "stick Yaw 1", "frames 13", "stick Yaw 0");
			// Three hits from cell #5 mine the rock. Scrap is checked as a range of 3 to 6, and no
			// ResourcesId may remain afterwards.
			log += Use("#5", 3);
			Assert.InRange(Count("Scrap"), 3, 6);
			Assert.Empty(Object.FindObjectsOfType<Survival.Ux.ResourcesId>());
			// After the look down, three axe hits from cell #6 leave both sections standing and
			// give no planks. The fourth hit removes one section and gives 2 planks and 1 plastic.
			log += Game.Play("stick Pitch -1", "frames 17", "stick Pitch 0") + Use("#6", 3);
			Assert.Equal((2, 0), (Built().Length, Count("Plank")));
			log += Use("#6", 1);
			Assert.Equal((1, 2, 1), (Built().Length, Count("Plank"), Count("Plastic")));
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void ChristmasTreeTakesItsOrnamentsAndGivesTheUnlockedGift()
		{
			var log = StartAndBuild();
			Game.Get<AddItem>().Fire("ChristmasTree", 1);
			log += Use("#6", 1);
			var toys = Object.FindObjectsOfType<ChristmasTreeView>().Single();
			foreach (var (uid, n) in new[] { ("Plank", 2), ("Plastic", 2), ("Rope", 1) })
				Game.Get<AddItem>().Fire(uid, n);
			// The first drag onto the panel at x 1100 leaves two of the three toys active; a
			// further drag of inventory cell #2 completes all three.
			log += Game.Play(Belt, "frames 5", Act, "frames 5", "drag " + Inv + "_belt/UIDragItemCell(Clone)#6 500 500",
				"drag " + Inv + "_inventory/UIDragItemCell(Clone) 1100 0", "frames 1");
			Assert.Equal(new[] { true, true, false }, Toys(toys));
			log += Game.Play("drag " + Inv + "_inventory/UIDragItemCell(Clone)#2 1100 0");
			Assert.Equal(new[] { true, true, true }, Toys(toys));
			// After the advertise and dublons-lock taps, the panel offers a Rope gift of 2 and an
			// extra gift of 12, and shows a dublon text of 88.
			log += Game.Play("tap " + Tree + "_advertise", "tap " + Tree + "_dublonsLock", "frames 2", "screen");
			foreach (var shown in new[] { "_giftsPanel", "_gift/_icon sprite=Rope", "_gift/_amount text=\"2\"", "_extraGift/_amount text=\"12\"", "_dublons text=\"88\"", "_dublonsLock", "_extraGiftLock" })
				Assert.Contains(Tree + shown, log);
			log += Game.Play("tap " + Tree + "_giftsPanel/_take", "frames 2", "screen");
			// The text after the last "> screen" echo must show the HUD again, which proves that
			// taking the gift closed the panel.
			Assert.Equal((2, 0), (Count("Rope"), Game.Get<SaveGameManager>().GetPlayer().Dublon));
			Assert.Contains("Canvas/HudPanelView", log.Substring(log.LastIndexOf("> screen")));
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void ChristmasDublonsArePaidOnceWhenTheGiftFindsNoRoom()
		{
			var log = StartAndBuild();
			Game.Get<AddItem>().Fire("ChristmasTree", 1);
			log += Use("#6", 1);
			foreach (var (uid, n) in new[] { ("Plank", 2), ("Plastic", 2), ("Rope", 1) })
				Game.Get<AddItem>().Fire(uid, n);
			log += Game.Play(Belt, "frames 5", Act, "frames 5", "drag " + Inv + "_belt/UIDragItemCell(Clone)#6 500 500", "drag " + Inv + "_inventory/UIDragItemCell(Clone) 1100 0",
				"drag " + Inv + "_inventory/UIDragItemCell(Clone)#2 1100 0", "tap " + Tree + "_advertise");
			var stack = Game.Get<StackContainer>();
			// Fills the storage with hammers, as many as there are empty cells, so that the gift
			// finds no room.
			stack.Put(new ThingType("Hammer"), stack.Storage.Cells.Count(c => c.IsEmpty()));
			for (var i = 0; i < 2; i++)
			{
				// Set before each round so that both unlock taps see a successful ad. Each round
				// then tries to take the gift and reopens the tree through the belt and the action
				// button.
				PaidAdvertise.Next = AdvertiseResult.Success;
				log += Game.Play("tap " + Tree + "_dublonsLock", "tap " + Tree + "_giftsPanel/_take", "frames 2", Belt, "frames 5", Act, "frames 5", "screen");
			}
			Assert.Contains(Tree + "_gift/_icon sprite=Rope", log.Substring(log.LastIndexOf("> screen")));
			// The gift is still offered after two unlocks, yet the balance is 88, so the dublons
			// were paid only once.
			Assert.Equal(88, Game.Get<SaveGameManager>().GetPlayer().Dublon);
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void AConstructionUidIsUnequalToNull()
		{
			var uid = new ConstructionUid("Chest");
			// Covers == and != with null on either side, Equals(null), and value equality of two
			// uids built from the same string.
			Assert.True(uid != null && !(null == uid) && !uid.Equals(null) && uid == new ConstructionUid("Chest"));
		}

		/// <summary>
		/// Reads the private _toys array through reflection and returns each toy's activeSelf in
		/// array order. If the field is renamed, GetField returns null and the call throws.
		/// </summary>
		static bool[] Toys(ChristmasTreeView tree) => ((GameObject[])typeof(ChristmasTreeView).GetField("_toys", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tree)).Select(t => t.activeSelf).ToArray();

		[Fact]
		public void BuilderNeedsAFreeCellInBuildZeroCoordinatesAndSupportWhichItsRemovalTakesAway()
		{
			Game.Start();
			var (builder, list, building) = (Game.Get<Builder>(), Game.Get<Constructions>(), Game.Get<Building>());
			var (floor, chest, local) = (list.Find("WoodenFoundation"), list.Find("Chest"), new Vector3(0, 0, 2));
			// With BuildZero at x 10, each Create below passes the world position local + 10 right
			// together with the same local position.
			Game.Get<BuildZero>().transform.position = new Vector3(10, 0, 0);
			var grid = Game.Get<Coordinates>().ToGrid(local);
			Assert.False(builder.HasSupport(chest.GetSection(grid), chest.SectionType));
			Assert.False(builder.HasSupport(floor.GetSection(new Location(grid.X, grid.Y, 2)), floor.SectionType));
			var section = builder.Create(floor, Air.Ground, local + Vector3.right * 10, local, Quaternion.identity);
			// A second floor in the same Air.Ground slot gives null. Only the Ground slot counts
			// as taken, and the Center slot stays free.
			Assert.Null(builder.Create(floor, Air.Ground, local + Vector3.right * 10, local, Quaternion.identity));
			Assert.Equal((false, true), (building.IsEmpty(local, Air.Ground), building.IsEmpty(local, Air.Center)));
			Assert.True(builder.HasSupport(chest.GetSection(grid), chest.SectionType));
			var station = builder.Create(chest, Air.Center, local + Vector3.right * 10, local, Quaternion.identity);
			Assert.Equal((true, false), (builder.IsBuilt(station.Uid), builder.IsBuilt("none")));
			// Removing the floor takes the chest with it: the station is no longer built and the
			// Center slot is empty again.
			builder.RemoveObject(section.Uid);
			Assert.Equal((false, true), (builder.IsBuilt(station.Uid), building.IsEmpty(local, Air.Center)));
		}

		[Fact]
		public void ALadderHoldsUpAFloorTwoCellsAwayOnEitherSide()
		{
			Game.Start();
			var (builder, list) = (Game.Get<Builder>(), Game.Get<Constructions>());
			var floor = list.Find("WoodenFoundation");
			var ladder = builder.Create(list.Find("Ladder"), Air.Center, Vector3.zero, Vector3.zero, Quaternion.identity).Section;
			// Both positions lie 4 Location units to either side of the ladder in X and 2 up in Z,
			// and both must count as supported.
			foreach (var x in new[] { ladder.X + 4, ladder.X - 4 })
				Assert.True(builder.HasSupport(floor.GetSection(new Location(x, ladder.Y, ladder.Z + 2)), floor.SectionType));
		}

		[Fact]
		public void AxeBreaksAStationWithItsMarkerForHalfItsRecipeRoundedUp()
		{
			var log = StartAndBuild();
			Game.Get<Builder>().Create(Game.Get<Constructions>().Find("Garden"), Air.Center, new Vector3(0, 0, 2), new Vector3(0, 0, 2), Quaternion.identity);
			Game.Get<AddItem>().Fire("Axe", 1);
			// The + operands run left to right, so the three hits happen before Screen prints and
			// the Garden marker must survive them.
			Assert.Contains("sprite=Garden", log + Use("#6", 3) + Game.Screen());
			log = Use("#6", 1) + Game.Screen();
			// The fourth hit yields 2 planks, 1 plastic and 1 potato, while the foundation under
			// the Garden stays.
			Assert.Equal((2, 1, 1), (Count("Plank"), Count("Plastic"), Count("Potato")));
			Assert.Equal("WoodenFoundation", Built().Single().Element);
			Assert.DoesNotContain("sprite=Garden", log);
		}

		[Fact]
		public void SharkGoesForTheRaftTheSpearDrivesItOffItDestroysTheSectionAndBitesTheSwimmer()
		{
			var log = StartAndBuild();
			// Raises the spear-crafting statistic by hand. After 1100 frames the shark's fin_quest
			// marker is on the screen.
			Game.Get<StatisticsInc>().Fire("craft.item.WoodenSpear");
			log += Game.Play("frames 1100", "screen");
			Assert.Contains("sprite=fin_quest", log);
			Game.Get<AddItem>().Fire("WoodenSpear", 1);
			log += Use("#6", 1) + Game.Screen();
			Assert.DoesNotContain("sprite=fin_quest", log.Substring(log.LastIndexOf("> screen")));
			Assert.Equal((1, 1d, 0d), (Built().Length, Stat("player.sharkKills"), Stat("shark.destroyBuild")));
			// OnEvent sends the shark again. After 1500 frames the only section is gone, and a
			// 90-frame swim out lets the shark bite.
			Game.Get<Shark>().OnEvent();
			log += Game.Play("frames 1500");
			Assert.Equal((0, 1d), (Built().Length, Stat("shark.destroyBuild")));
			var health = Game.Get<PlayerStatus>().Health;
			log += Game.Play("stick Straight 1", "frames 90", "stick Straight 0", "frames 900");
			Assert.True(health.Value < health.Maximum);
			Assert.DoesNotContain("Exception", log);
		}
	}
}
