/*
 * Checks the tutorial and quest flow: hints that react to the joysticks, quest completion with its
 * reward and experience, level-ups on the HUD, conditions counted from statistics and inventory,
 * and recipe highlights that persist and clear. Scripts use the same `Game.Play` commands and
 * screen dumps as the other tests. Some tests fire quest signals directly to set a quest's state
 * without playing up to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Containers.Controllers;
using Quests;
using Quests.Enums;
using Quests.Signals;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Things.Models;
using Xunit;

namespace Tests
{
	public class QuestJobsTests
	{
		/// <summary>
		/// `Hud` is a path prefix for the control buttons, and `Quest` is the first quest entry on
		/// the HUD.
		/// </summary>
		const string Hud = "Canvas/HudPanelView/UIHudControlsPanel/", Quest = "Canvas/HudPanelView/UIHudQuestPanel/Quest0";

		[Fact]
		public void TutorialHintsAndTheFirstQuestRunFromTheStart()
		{
			Game.Start();
			var hints = Game.Play("frames 30", "press " + Hud + "_joystickMove", "frames 70", "screen", "drag " + Hud + "_joystickLook 20 0", "frames 60", "screen");
			// The returned log marks each command with "> ", so splitting on "> drag" separates
			// the dump taken before the look drag from the dump taken after it.
			Assert.Contains(Hud + "_tutorialView/_look\n", hints.Split("> drag")[0]);
			Assert.Contains(Hud + "_tutorialView/_hook\n", hints.Split("> drag")[1]);
			Assert.Contains(Quest + "/_description/_target\n", hints);

			// Holding the action button for 60 frames and then waiting 200 completes the first
			// quest. Tapping the quest collects it: experience fills to 0.1 and the entry
			// disappears, then comes back 130 frames later as Tutorial02.
			var done = Game.Play("press " + Hud + "_actionButton", "frames 60", "release " + Hud + "_actionButton", "frames 200", "tap " + Quest, "frames 10", "screen");
			Assert.Contains("_itemAdd/_text text=\"Quest complete!\"", done);
			Assert.Contains("UIHudStatusBar/_expirience fill=0.1", done);
			// The piece after "> screen" is the dump itself, so commands echoed earlier in the log
			// can't match.
			Assert.DoesNotContain(Quest + "\n", done.Split("> screen")[1]);
			Assert.Contains(Quest + "\n", Game.Play("frames 130", "screen"));
			Assert.Equal("Tutorial02", Game.Get<QuestManager>().Started.Single().Uid);
			Assert.DoesNotContain("Exception", hints + done);
		}

		/// <summary>
		/// 320 experience gives stored level 2 with 3 points, and 5000 more gives level 4 with 8
		/// points. In both cases the HUD shows one more than the stored level, and after 320
		/// experience the bar is filled to 0.06.
		/// </summary>
		[Fact]
		public void ExperienceLevelsUpWithCraftPointsOnTheHud()
		{
			Game.Start();
			Game.Play("frames 1");
			Game.Get<AddExpirience>().Fire(320);
			var player = Game.Get<PlayerManager>().GetPlayerJson();
			Assert.Equal((2, 3), (player.Level, player.Points));
			var hud = Game.Screen();
			Assert.Contains("UIHudStatusBar/_level text=\"3\"", hud);
			Assert.Contains("UIHudStatusBar/_expirience fill=0.06", hud);

			Game.Get<AddExpirience>().Fire(5000);
			Assert.Equal((4, 8), (player.Level, player.Points));
			Assert.Contains("UIHudStatusBar/_level text=\"5\"", Game.Screen());
		}

		/// <summary>
		/// Tutorial06 wants two ropes, but the rope crafted before it woke is not counted, so it
		/// stays Awake until a second rope comes. Tutorial04 finishes from the inventory alone.
		/// Firing `Done` on Tutorial06 pays 1 rope and 20 experience, and leaves Tutorial04 as the
		/// only started quest.
		/// </summary>
		[Fact]
		public void QuestConditionsCountStatisticsFromAwakeAndInventoryAndAFinishedQuestPays()
		{
			Game.Start();
			Game.Play("frames 1");
			var signals = Game.Get<QuestSignals>();
			var quests = Game.Get<QuestManager>();
			var inventory = Game.Get<StackContainer>();
			Game.Get<StatisticsInc>().Fire("craft.item.Rope");
			signals.Awake.Fire("Tutorial06");
			signals.Awake.Fire("Tutorial04");
			Assert.Equal(QuestState.Awake, quests.Get("Tutorial06").State);

			// Tops the planks up to exactly 4, however many the start gave.
			Game.Get<AddItem>().Fire("Plank", 4 - inventory.Count(new ThingType("Plank")));
			Assert.Equal(QuestState.Finished, quests.Get("Tutorial04").State);
			Assert.Equal(QuestState.Awake, quests.Get("Tutorial06").State);
			Game.Get<StatisticsInc>().Fire("craft.item.Rope");
			Assert.Equal(QuestState.Finished, quests.Get("Tutorial06").State);

			var ropes = inventory.Count(new ThingType("Rope"));
			signals.Done.Fire("Tutorial06");
			Assert.Equal(ropes + 1, inventory.Count(new ThingType("Rope")));
			Assert.Equal(20, Game.Get<PlayerManager>().GetPlayerJson().CurrentExpirience);
			Assert.Equal("Tutorial04", quests.Started.Single().Uid);
		}

		[Fact]
		public void ATutorialStepKeepsItsConditionsNumber()
		{
			Game.Start();
			Game.Play("frames 1");
			var signals = Game.Get<QuestSignals>();
			Game.Get<QuestsDatabase>().Get("Tutorial06").Conditions.Insert(0, new Condition { Key = "craft.item.Axe", Value = 1 });
			signals.Awake.Fire("Tutorial06");
			// Console output is captured only around the signal and restored before the assertion,
			// so later output goes to the real console.
			var (standard, log) = (Console.Out, new StringWriter());
			Console.SetOut(log);
			Game.Get<StatisticsInc>().Fire("craft.item.Rope");
			Console.SetOut(standard);
			Assert.Contains("tutorial.step=06.01", log.ToString());
		}

		/// <summary>
		/// Waking Tutorial10 highlights a recipe. Slot #9 is the Foundation recipe, and the
		/// highlight stays while another slot is tapped but goes once #9 is tapped.
		/// </summary>
		[Fact]
		public void AQuestHighlightsTheRecipeItsStepsNameUntilItIsTapped()
		{
			Game.Start();
			Game.Play("frames 1");
			Game.Get<QuestSignals>().Awake.Fire("Tutorial10");
			const string recipes = "Canvas/UICraftingView/_main/UIRecipesPanel/_recipesContainer/", selecter = recipes + "InteractableSelecter(Clone)\n";
			var open = Game.Play("tap " + Hud + "_craftingButton", "frames 3", "tap " + recipes + "UIRecipeSlot(Clone)#2", "frames 3", "screen");
			Assert.Contains(recipes + "UIRecipeSlot(Clone)#9/_name text=\"Foundation\"", open);
			Assert.Contains(selecter, open);
			Assert.DoesNotContain(selecter, Game.Play("tap " + recipes + "UIRecipeSlot(Clone)#9", "frames 3", "screen"));
		}

		/// <summary>
		/// The highlight must be rebuilt from the save after "quit" and a reload, without the quest
		/// being woken again.
		/// </summary>
		[Fact]
		public void AQuestHighlightComesBackAfterARestart()
		{
			Game.Start();
			Game.Play("frames 1");
			Game.Get<QuestSignals>().Awake.Fire("Tutorial10");
			Game.Play("quit");
			Game.Start(keep: true);
			var open = Game.Play("frames 1", "tap " + Hud + "_craftingButton", "frames 3", "screen");
			Assert.Contains("UIRecipesPanel/_recipesContainer/InteractableSelecter(Clone)\n", open);
		}

		/// <summary>
		/// A step that has only support steps, pointing at the Rope recipe in the crafting view,
		/// must still show its highlight. Tapping the first recipe slot must end the step without
		/// raising an exception.
		/// </summary>
		[Fact]
		public void AStepOfSupportStepsAloneEndsWhenItsHighlightedRecipeIsTapped()
		{
			Game.Start();
			Game.Play("frames 1");
			var support = new List<Select> { new Select { Path = "Main.UICraftingView", ComponentUid = "Rope" } };
			Game.Get<RegisterInteractable>().Fire(new List<SelectSteps> { new SelectSteps { SupportSteps = support } });
			const string recipes = "Canvas/UICraftingView/_main/UIRecipesPanel/_recipesContainer/";
			var open = Game.Play("tap " + Hud + "_craftingButton", "frames 3", "screen");
			Assert.Contains(recipes + "InteractableSelecter(Clone)\n", open);
			var tapped = Game.Play("tap " + recipes + "UIRecipeSlot(Clone)", "frames 3", "screen");
			Assert.DoesNotContain("Exception", open + tapped);
			Assert.DoesNotContain(recipes + "InteractableSelecter(Clone)\n", tapped);
		}

		/// <summary>
		/// An `InteractableSelecter` created with no target must run two frames without logging an
		/// exception.
		/// </summary>
		[Fact]
		public void AHighlightActiveBeforeItHasATargetStaysQuiet()
		{
			Game.Start();
			new UnityEngine.GameObject("Selecter").AddComponent<InteractableSelecter>();
			Assert.DoesNotContain("Exception", Game.Play("frames 2"));
		}
	}
}
