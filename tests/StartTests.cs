/*
 * Plays the game through text commands, checks the HUD, then taps the crafting and close buttons
 * and checks which canvas panels each screen shows.
 */
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void GameSceneShowsTheHudAndTheCraftingWindowOpensAndCloses()
		{
			Game.Start();
			var hud = Game.Play("frames 60", "screen");
			Assert.Contains("Canvas/HudPanelView/UIHudControlsPanel/_craftingButton", hud);
			Assert.Contains("sprite=Hook", hud);
			// The newlines on both sides force a whole-line match for the crate entry.
			Assert.Contains("\nSpawnGroup/Crate(Clone) position=(0.00, 0.30, 5.00)\n", hud);

			Game.Play("tap Canvas/HudPanelView/UIHudControlsPanel/_craftingButton");
			var crafting = Game.Screen();
			Assert.Contains("Canvas/UICraftingView/_main/UIRecipesPanel", crafting);
			Assert.DoesNotContain("Canvas/HudPanelView", crafting);

			Game.Play("tap Canvas/UICraftingView/_close");
			var back = Game.Screen();
			Assert.Contains("Canvas/HudPanelView/UIHudControlsPanel", back);
			Assert.DoesNotContain("Canvas/UICraftingView", back);
			// One check covers all three screen dumps.
			Assert.DoesNotContain("Exception", hud + crafting + back);
		}
	}
}
