/*
 * Exercises the inventory side of the game by driving it through `Game.Start` and scripted
 * `Game.Play` commands (taps, drags, frame waits, stick input and screen dumps), then checking
 * both the returned text and the controllers fetched with `Game.Get`. Tests that need a saved
 * state play "quit" and then call `Game.Start(keep: true)` to load it back. A few tests skip the
 * UI and build station, heat and cell models directly so that their arithmetic can be checked with
 * chosen numbers.
 */
using System;
using System.Linq;
using Acme.Analytics;
using Construct.Model;
using Manufactures;
using Containers.Controllers;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Slot = Containers.Models.Cell;

namespace Tests
{
	public class InventoryJobsTests
	{
		/// <summary>
		/// `Action`, `Marker` and `Craft` already carry the "tap " verb and are passed as whole
		/// commands. `Hud`, `Belt`, `Pack`, `Side` and `Cell` are path fragments that get joined
		/// with a verb, and sometimes with a "#n" suffix that the scripts use to pick among clones
		/// that share a name.
		/// </summary>
		const string Hud = "Canvas/HudPanelView/", Belt = Hud + "UIHudBeltPanel/_belt/UIItemCell(Clone)", Action = "tap " + Hud + "UIHudControlsPanel/_actionButton",
			Marker = "tap " + Hud + "UIHudMarkerView/UIMarkerPanel(Clone)", Pack = "Canvas/UIBackpackView/_main/UIInventoryPanel/", Side = "Canvas/UIBackpackView/_secondary/",
			Cell = "/UIDragItemCell(Clone)", Craft = "tap Canvas/UICraftingView/_secondary/UICraftInfoPanel/_craftButton";

		/// <summary>
		/// Asks the player's `StackContainer` for the quantity of one thing type. Most assertions
		/// compare this with what the UI script should have added or removed.
		/// </summary>
		static int Count(string uid) => Game.Get<StackContainer>().Count(new ThingType(uid));

		/// <summary>
		/// Places a construction on the y = 0 plane with no rotation, using the placement kind
		/// stored in the construction itself. The same point is passed for both position arguments.
		/// </summary>
		static void Build(string uid, float x, float z)
		{
			var p = new Vector3(x, 0, z);
			var construction = Game.Get<Constructions>().Find(uid);
			Game.Get<Builder>().Create(construction, construction.Placement, p, p, Quaternion.identity);
		}

		// A station's time is the clock's: its next refresh comes that many seconds later.
		static void Wait(int seconds) => Game.Get<StationManager>().Current.Refresh(DateTime.UtcNow.ToFileTimeUtc() / 10000000 + seconds);

		/// <summary>
		/// Plays 2400 frames first, so hunger and thirst have fallen before an item is used. After
		/// the split, the half in inventory cell #20 is removed, which leaves one Foundation in
		/// total. Belt cell #4 is used once, dropping it to 1, and the StrawHat ends up as the only
		/// equipped item shown in the info panel.
		/// </summary>
		[Fact]
		public void BackpackMovesSplitsDropsUsesAndEquipsAndShowsThePlayer()
		{
			Game.Start();
			Game.Play("frames 2400");
			Game.Get<AddItem>().Fire("StrawHat", 1);
			var screen = Game.Play("tap " + Hud + "UIHudControlsPanel/_backpackButton", "frames 1", "drag " + Pack + "_belt" + Cell + "#5 -400 500",
				"tap " + Pack + "_inventory" + Cell, "tap " + Pack + "_split", "tap " + Pack + "_inventory" + Cell + "#20", "tap " + Pack + "_remove",
				"tap " + Pack + "_belt" + Cell + "#4", "tap " + Pack + "_use", "drag " + Pack + "_belt" + Cell + "#6 500 500", "drag " + Pack + "_inventory" + Cell + " 1100 0", "frames 1", "screen");
			Assert.Contains(Pack + "_inventory" + Cell + "/_icon sprite=Foundation", screen);
			Assert.DoesNotContain(Pack + "_inventory" + Cell + "#20/_icon sprite", screen);
			Assert.Equal(1, Count("Foundation"));
			Assert.Contains(Pack + "_belt" + Cell + "#4/_amount text=\"1\"", screen);
			Assert.Contains(Side + "UIInventoryInfoPanel/_items" + Cell + "/_icon sprite=StrawHat", screen);
			Assert.DoesNotContain(Side + "UIInventoryInfoPanel/_items" + Cell + "#2/_icon sprite", screen);
			Assert.Contains(Side + "UIInventoryInfoPanel/_hunger text=\"97\"", screen);
			Assert.Contains(Side + "UIInventoryInfoPanel/_thirst text=\"91\"", screen);
			Assert.DoesNotContain("Exception", screen);
		}

		/// <summary>
		/// Two palm leaves are enough for exactly one rope, as the "0/2" resource label shows
		/// afterwards. The craft button is tapped twice, 30 frames apart. Only the first tap may
		/// succeed, so both `Count("Rope")` and the `ItemCrafted` listener must read 1.
		/// </summary>
		[Fact]
		public void CraftingTakesTheIngredientsGivesTheResultAndRefusesWhatLacks()
		{
			Game.Start();
			var crafted = 0;
			Game.Get<ItemCrafted>().Listen(() => crafted++);
			Game.Get<AddItem>().Fire("PalmLeaf", 2);
			var screen = Game.Play("tap " + Hud + "UIHudControlsPanel/_craftingButton", "frames 2", "tap Canvas/UICraftingView/_main/UIRecipesPanel/_recipesContainer/UIRecipeSlot(Clone)",
				"frames 1", Craft, "frames 30", Craft, "frames 30", "screen");
			Assert.Equal(1, Count("Rope"));
			Assert.Equal(0, Count("PalmLeaf"));
			Assert.Equal(1, crafted);
			Assert.Contains("UICraftInfoPanel/Resource0/_amount text=\"0/2\"", screen);
			Assert.DoesNotContain("Exception", screen);
		}

		/// <summary>
		/// Builds a grill and a garden 1.5 units ahead of the origin. Water placed in the grill
		/// must leave no empty cup behind. `Wait(20)` moves the station clock 20 seconds ahead so
		/// the output is ready on the next 40 frames. The second marker opens the other station,
		/// and a second `Wait` lets the potato be taken.
		/// </summary>
		[Fact]
		public void GrillPurifiesWaterAndGardenGrowsAPotatoToTake()
		{
			Game.Start();
			Game.Play("frames 10");
			Build("Grill", 0, 1.5f);
			Build("Garden", 1, 1.5f);
			var log = Game.Play("tap " + Belt + "#3", "frames 2", Action, "frames 2", Marker, "frames 2", "tap " + Side + "UIManufacturePanel/_gridReciepts/_recieptIcon(Clone)#2",
				"drag " + Pack + "_belt" + Cell + "#6 500 500", "frames 40");
			Assert.Equal(0, Count("CupEmpty"));
			Wait(20);
			var screen = Game.Play("frames 40", "screen");
			Assert.Contains(Side + "UIManufacturePanel/_stationPanel/_gridOutput" + Cell + "/_icon sprite=CupWater", screen);
			// The log and screen text are kept across every `Play` call so that the final check
			// can find an exception raised at any stage.
			log += Game.Play("tap " + Side + "UIManufacturePanel/_advertise", "tap Canvas/UIBackpackView/_close", "frames 2", Marker + "#2", "frames 40");
			Assert.Equal(2, Count("CupWater"));
			Wait(20);
			screen += Game.Play("frames 40", "screen", "tap " + Side + "UIFabricPanel/_advertise");
			Assert.Contains(Side + "UIFabricPanel/_gridInput" + Cell + "/_icon sprite=Potato", screen);
			Assert.Equal(1, Count("Potato"));
			Assert.DoesNotContain("Exception", log + screen);
		}

		/// <summary>
		/// Two foundations from belt cell #5 go into a freshly built chest and leave the inventory
		/// at zero. They must survive a quit and reload, and a drag far to the left returns them to
		/// storage cell index 6.
		/// </summary>
		[Fact]
		public void ChestTakesAnItemKeepsItOverASaveAndGivesItBack()
		{
			Game.Start();
			Game.Play("frames 10");
			Build("Chest", 0, 1.5f);
			var log = Game.Play(Marker, "frames 2", "drag " + Pack + "_belt" + Cell + "#5 600 500", "frames 2");
			Assert.Equal(0, Count("Foundation"));
			log += Game.Play("quit");
			Game.Start(keep: true);
			var screen = Game.Play("frames 10", Marker, "frames 2", "screen");
			Assert.Contains(Side + "UIChestPanel/_grid" + Cell + "/_amount text=\"2\"", screen);
			log += Game.Play("drag " + Side + "UIChestPanel/_grid" + Cell + " -1000 0", "frames 2");
			Assert.Equal(2, Game.Get<StackContainer>().Storage.Cells[6].Quantity);
			Assert.DoesNotContain("Exception", log + screen);
		}

		/// <summary>
		/// `Put` spreads 5 CupWater over existing stacks: cell 2 ends at 5 and cell 5 receives 2. A
		/// `Put` of 401 planks is refused as a whole, so not a single plank is added.
		/// </summary>
		[Fact]
		public void StacksFillUpToTheirSizeRefuseOverflowAndCellsCombineOrSwap()
		{
			Game.Start();
			var (stack, belt) = (Game.Get<StackContainer>(), Game.Get<CellContainer>());
			var cells = stack.Storage.Cells;
			Assert.True(stack.Put(new ThingType("CupWater"), 5));
			Assert.Equal((5, "CupWater", 2), (cells[2].Quantity, cells[5].Thing.Uid.Uid, cells[5].Quantity));
			Assert.False(stack.Put(new ThingType("Plank"), 401));
			Assert.Equal(0, Count("Plank"));
			// Moving cell 5 onto cell 2 trades their quantities, so 5 and 2 become 2 and 5.
			belt.SwapOrCombine(5, cells[2]);
			Assert.Equal((2, 5), (cells[2].Quantity, cells[5].Quantity));
			// The assertion pins the order of the first two belt items once they have been swapped
			// or combined.
			belt.SwapOrCombine(0, cells[1]);
			Assert.Equal(("Hammer", "Hook"), (cells[0].Thing.Uid.Uid, cells[1].Thing.Uid.Uid));
		}

		/// <summary>
		/// Opens a station that has never been built, using a bare `UIStationComponent` rather than
		/// a placed construction. The chest panel must still show its header.
		/// </summary>
		[Fact]
		public void AStationNeverBuiltOpensOnItsFirstOpen()
		{
			Game.Start();
			var chest = new GameObject("Chest").AddComponent<Survival.Components.UIStationComponent>();
			// `FromJsonOverwrite` fills the component's serialized fields by name, so no setters
			// are needed.
			JsonUtility.FromJsonOverwrite("{\"_station\":\"Chest\",\"_sprite\":\"Chest\"}", chest);
			Game.Get<OpenStation>().Fire(chest);
			var screen = Game.Play("frames 2", "screen");
			Assert.Contains(Side + "UIChestPanel/_header text=\"Chest\"", screen);
			Assert.DoesNotContain("Exception", screen);
		}

		/// <summary>
		/// `Record.Exception` returns null when the refresh of an open chest raises nothing.
		/// </summary>
		[Fact]
		public void AnOpenChestIsRefreshedWithoutAnError()
		{
			Game.Start();
			Game.Play("frames 10");
			Build("Chest", 0, 1.5f);
			Game.Play(Marker, "frames 2");
			Assert.Null(Record.Exception(() => Wait(20)));
		}

		/// <summary>
		/// After 2400 frames, thirst and hunger have room to rise. Drinking from belt #3 must raise
		/// thirst by more than 15, and eating from belt #4 must raise hunger by more than 5. Each
		/// stack drops to 1, and the empty cup comes back into belt cell #6.
		/// </summary>
		[Fact]
		public void DrinkingAndEatingFromTheBeltRaiseThirstAndHungerAndGiveBackTheCup()
		{
			Game.Start();
			var status = Game.Get<PlayerStatus>();
			Game.Play("frames 2400");
			var (hunger, thirst) = (status.Hunger.Value, status.Thirst.Value);
			var screen = Game.Play("tap " + Belt + "#3", "frames 2", Action, "tap " + Belt + "#4", "frames 2", Action, "frames 2", "screen");
			Assert.True(thirst + 15 < status.Thirst.Value && hunger + 5 < status.Hunger.Value);
			Assert.Contains(Belt + "#3/_amount text=\"1\"", screen);
			Assert.Contains(Belt + "#4/_amount text=\"1\"", screen);
			Assert.Contains(Belt + "#6/_icon sprite=CupEmpty", screen);
			Assert.DoesNotContain("Exception", screen);
		}

		/// <summary>
		/// Appends to `Seen` whenever the EventSystem calls a drag handler, so the test can read
		/// the order of the calls.
		/// </summary>
		class DragOrder : MonoBehaviour, IBeginDragHandler, IDragHandler
		{
			public string Seen = "";
			public void OnBeginDrag(PointerEventData data) => Seen += "begin ";
			public void OnDrag(PointerEventData data) => Seen += "drag ";
		}

		[Fact]
		public void ADragOnABackpackCellBeginsBeforeItMoves()
		{
			Game.Start();
			Game.Play("frames 2", "tap " + Hud + "UIHudControlsPanel/_backpackButton", "frames 1");
			// Adds the recorder to the same object as the cell's own handlers, so both receive the
			// drag.
			var order = GameObject.Find(Pack + "_belt" + Cell).AddComponent<DragOrder>();
			// A drag of zero distance must still begin before it moves.
			Game.Play("drag " + Pack + "_belt" + Cell + " 0 0");
			Assert.Equal("begin drag ", order.Seen);
		}

		/// <summary>
		/// Each recipe consumes 1 plank and yields 4 of each result, and every item stacks to 10.
		/// The test expects 8 in each output: two whole steps of 4 fit the stack, but a third would
		/// make 12. The grill, the only station given an input slot, spends 2 of its 10 planks and
		/// keeps 8. A recipe with two results but only one output slot yields nothing.
		/// </summary>
		[Fact]
		public void StationsMakeOnlyTheWholeStepsTheirOutputStacksHold()
		{
			Item Of(string uid) => new Item { Uid = new ThingType(uid), StackSize = 10 };
			StationRecipe Recipe(params string[] results) => new StationRecipe { Duration = 10, Consume = new[] { new Ingredient { Thing = new ThingType("Plank"), Amount = 1, Item = Of("Plank") } },
				Result = results.Select(r => new Ingredient { Thing = new ThingType(r), Amount = 4, Item = Of(r) }).ToArray() };
			Slot[] Slots(int n) => Enumerable.Range(0, n).Select(i => new Slot()).ToArray();
			var input = Slots(1);
			input[0].Set(Of("Plank"), 10);
			var stations = new IManufacture[] { new Manufacture("Grill", new AnalyticsManager(), (uid, n) => { }) { Input = input }, new Fabric("Garden", new AnalyticsManager()), new Collector("Collector", new AnalyticsManager()) };
			foreach (var station in stations)
			{
				(station.Recipe, station.Output, station.Progress) = (Recipe("Rope"), Slots(1), new LongEntry());
				station.Execute(1000);
			}
			Assert.Equal(new[] { 8, 8, 8 }, stations.Select(s => s.Output[0].Quantity));
			Assert.Equal(8, input[0].Quantity);
			var two = new Fabric("Garden", new AnalyticsManager()) { Recipe = Recipe("Rope", "Potato"), Output = Slots(1), Progress = new LongEntry() };
			two.Execute(1000);
			Assert.True(two.Output[0].IsEmpty());
		}

		/// <summary>
		/// The fuel slot holds 2 planks worth 10 each, on top of 5 already held. The expected 25 is
		/// 5 + 2 × 10, even though 100 was asked for. Afterwards nothing is left in `Amount`.
		/// </summary>
		[Fact]
		public void HeatReportsOnlyTheEnergyItHeld()
		{
			var fuel = new Slot();
			fuel.Set(new Item { Uid = new ThingType("Plank"), Calorific = 10 }, 2);
			var heat = new Heat { Input = fuel, Callories = new LongEntry { Value = 5 }, CalloriesOld = new LongEntry() };
			Assert.Equal(25, heat.Consume(100));
			Assert.Equal(0, heat.Amount);
		}
	}
}
