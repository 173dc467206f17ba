/*
 * Plays the tutorial as rows of the form "commands => expected text". Steps splits a row on " =>
 * ", splits its commands on "; ", and adds a look. It then checks that the joined output has no
 * error or exception and contains the expected text, or lacks it when the text starts with "!".
 * Crafting holds the laboratory steps shared by the full tutorial and by the crafting-only
 * tutorial that the Clay Brick starts from the archive.
 */
using Xunit;

public class TutorialTests : Play
{
	/// <summary>
	/// The commands are kept as one "; "-joined chain so that rows can append more commands to it,
	/// as the skip tests do.
	/// </summary>
	const string NewGame = "click StartNewGameCheckButton; wait 1; click 1/EraSelectClickButton; wait 1; click LoadIntoNewEraButton; wait 2; click ContinueButton; wait 2";

	// Tutorial steps 7-23 on Brick_1: "commands => what look shows after them" ("!" = must not show).
	static readonly string[] Crafting = {
		"click ShowLeaveSceneForWorldPopupButton => !Go back to the city",
		"click ContinueButton; wait 1 => Click the dry clay",
		"click ContinueButton; wait 1 => Each step tells you",
		"click ContinueButton; click CloseButton; wait 1 => Open the material shop",
		"click ContinueButton; wait 1 => Drag dry clay and water",
		"click ShopCloseButton; drag ShopMaterialPrefab(Clone)#1 InventoryContainer; wait 1 => Bought something",
		"drag ShopMaterialPrefab(Clone)#2 InventoryContainer; drag ShopMaterialPrefab(Clone)#3 InventoryContainer; drag InventoryMaterialPrefab(Clone)#3 TrashButton; wait 1 => Close the shop",
		"click ShopCloseButton; wait 1 => Look at the dry clay step",
		"click ContinueButton; click CloseButton; wait 1 => Press continue, then drag the dry clay",
		"click ContinueButton; drag InventoryMaterialPrefab(Clone)#1 CraftingSlotBackgroundContainer; drag InventoryMaterialPrefab(Clone)#1 CraftingSlotBackgroundContainer; wait 2 => You made a wet clay brick",
		"click ContinueButton; wait 1 => The brick has to dry",
		"click ContinueButton; wait 1 => Open the tool shop",
		"click ContinueButton; wait 1 => Drag the Time tool",
		"click ShopCloseButton; drag ShopToolPrefab(Clone)#1 ToolsContainer; wait 1 => Close the shop",
		"click ShopCloseButton; wait 1 => Click the Time tool",
		"click 1_InventoryToolPrefab(Clone); wait 1 => Hold the plus button",
		"press AddButton; wait 3; release AddButton; wait 2 => The clay has hardened! Press continue, then buy",
		"click ContinueButton; click z_ToolsShopButton; drag ShopToolPrefab(Clone) ToolsContainer; click ShopCloseButton; click 2_InventoryToolPrefab(Clone); press AddButton; wait 7; release AddButton; wait 2 => You made a clay brick",
	};

	void Steps(params string[] rows)
	{
		foreach (string row in rows)
		{
			string[] parts = row.Split(" => ");
			// Appending look makes every row end with the scene's text. A row without " => " only
			// gets the error checks.
			string shown = Do((parts[0] + "; look").Split("; "));
			Assert.DoesNotContain("error:", shown);
			Assert.DoesNotContain("exception:", shown);
			// When a check fails, the assertion message carries the row and the whole output,
			// showing which step failed and what was on screen.
			if (parts.Length > 1 && parts[1].StartsWith("!"))
				Assert.DoesNotContain(parts[1].Substring(1), shown);
			else if (parts.Length > 1)
				Assert.True(shown.Contains(parts[1]), row + "\n" + shown);
		}
	}

	[Fact]
	public void NewGamePlaysTheTutorialThroughWithItsGates()
	{
		// During the tutorial, choosing the locked Red Clay Brick must not offer Construct; only
		// the Clay Brick leads on to the laboratory.
		Steps(NewGame + " => Welcome to your city",
			"click GoToMenuButton; wait 1 => scene: City",
			"click ContinueButton; wait 3 => Click a citizen",
			"tap Habitant; wait 1 => This citizen needs bricks",
			"click ContinueButton => Press the crafting button",
			"click CraftingButton; wait 2 => This is the technology archive",
			"click ContinueButton; wait 1 => Choose the clay brick",
			"click RecipeButton(Clone)#2; wait 1 => !Construct",
			"click RecipeButton(Clone)#1; wait 2 => Good choice",
			"click ContinueButton; click ConstructButton; wait 2 => Welcome to the laboratory");
		Steps(Crafting);
		// The finished brick is dragged onto the citizen in the City. After that, the skip option
		// is gone and the menu opens.
		Steps("click TechnologyCompleteButton; wait 3 => Drag your new brick",
			"click CraftingButton; wait 1 => scene: City",
			"drag TechnologyButton Habitant; wait 2 => Well done",
			"click ContinueButton; wait 1 => !Skip tutorial",
			"click GoToMenuButton; wait 1 => scene: MainMenu");
	}

	[Fact]
	public void SkippingClearsTheTutorialAndFreesTheGates()
	{
		// Once the tutorial is skipped, Wood Pulp Paper can be constructed, and the laboratory
		// offers the way back to the city that the tutorial's first crafting step holds back.
		Steps(NewGame + "; click SkipButton => !Welcome to your city",
			"click CraftingButton; wait 2; click RecipeButton(Clone)#3; wait 1 => Construct",
			"click ConstructButton; wait 2; click ShowLeaveSceneForWorldPopupButton; wait 1 => Go back to the city",
			"click LeaveSceneButton; wait 2; click GoToMenuButton; wait 1 => scene: MainMenu");
	}

	[Fact]
	public void ClayBrickFromTheArchiveStartsTheCraftingOnlyTutorial()
	{
		Steps(NewGame + "; click SkipButton; click CraftingButton; wait 2; click RecipeButton(Clone)#1; wait 1; click ConstructButton; wait 2 => Welcome to the laboratory");
		Steps(Crafting);
		// The crafting-only tutorial ends at TechnologyCompleteButton with no skip option left.
		Steps("click TechnologyCompleteButton; wait 3 => !Skip tutorial",
			"click GoToMenuButton; wait 1 => scene: MainMenu");
	}
}
