/*
 * Tests the laboratory. ToArchive starts an era with its tutorial skipped and opens its recipe
 * archive, and Paper then opens the Wood Pulp Paper recipe. Each test buys tools and materials in
 * the shops and moves items between inventory, chamber and trash. It then reads expenses, item
 * lists, temperatures and recipe steps from the look and buttons output. Run fails a test as soon
 * as a command's output mentions an exception.
 */
using System;
using Xunit;

public class CraftingTests : Play
{
	/// <summary>
	/// Moves the first inventory material into the crafting chamber.
	/// </summary>
	const string ToChamber = "drag InventoryMaterialPrefab(Clone)#1 CraftingSlotBackgroundContainer";

	// From the menu to the archive of an era (its EraSelect button), the tutorial skipped.
	public static string[] ToArchive(int era)
	{
		// The era number picks the era button, so for example 2 opens the second era's archive,
		// which must be unlocked first.
		return new string[] { "click StartNewGameCheckButton", "wait 1", "click " + era + "/EraSelectClickButton", "click LoadIntoNewEraButton",
			"wait 1", "click ContinueButton", "wait 1", "click SkipButton", "click CraftingButton", "wait 1" };
	}

	// Wood Pulp Paper: the separator (tool 1) splits Wood, the chips and Water make pulp, heat (tool 2) makes paper.
	public static readonly string[] CraftPaper = { "click RecipeButton(Clone)#3", "click ConstructButton", "wait 1",
		"click z_ToolsShopButton", "drag ShopToolPrefab(Clone)#1 ToolsContainer", "drag ShopToolPrefab(Clone)#1 ToolsContainer", "click ShopCloseButton",
		"click z_MaterialsShopButton", "drag ShopMaterialPrefab(Clone)#1 InventoryContainer", "drag ShopMaterialPrefab(Clone)#2 InventoryContainer", "click ShopCloseButton",
		ToChamber, "click 1_InventoryToolPrefab(Clone)", "press AddButton", "release AddButton", ToChamber, "look",
		"click IntermediateStepContinueButton", "click 2_InventoryToolPrefab(Clone)", "press AddButton", "wait 2", "release AddButton", "wait 3", "look" };

	/// <summary>
	/// Joins the texts as consecutive displayed lines, so a single Contains checks their order and
	/// adjacency.
	/// </summary>
	static string Lines(params string[] lines)
	{
		return string.Join(Environment.NewLine, lines);
	}

	// Runs the commands; none may throw in the game.
	string Run(params string[] commands)
	{
		string output = Do(commands);
		Assert.DoesNotContain("exception", output);
		return output;
	}

	// Wood Pulp Paper's crafting opened, then the commands.
	string Paper(params string[] commands)
	{
		// Each part goes through Run, so a game exception fails the test at the step where it
		// occurred.
		Run(ToArchive(1));
		Run("click RecipeButton(Clone)#3", "click ConstructButton", "wait 1");
		return Run(commands);
	}

	[Fact]
	public void OpensOnTheTargetsRecipeAtNoCost()
	{
		// A fresh recipe starts with 0 expenses and exactly five recipe step images, all empty: #5
		// is present and #6 is absent.
		string open = Paper("look", "buttons");
		Assert.Contains(Lines("scene: Crafting", "Inventory", "Expenses", "0"), open);
		Assert.Contains("Image_Empty#5", open);
		Assert.DoesNotContain("Image_Empty#6", open);
		Assert.DoesNotContain("Image_Full", open);
	}

	[Fact]
	public void ShopsListTheRecipesItemsWithTheirInfo()
	{
		string shop = Paper("click z_MaterialsShopButton", "buttons", "click ShopMaterialPrefab(Clone)#1", "look", "click ShopItemInfoCloseButton",
			"click z_ToolsShopButton", "buttons", "click ShopToolPrefab(Clone)#1", "look", "click ShopCloseButton", "buttons");
		// Prices as listed: Wood 10, Water 5 and Chalk 5 among the materials, and 40 and 30 for
		// the two tools.
		Assert.Contains(Lines("ShopMaterialPrefab(Clone)#1  (Wood, 10)", "ShopMaterialPrefab(Clone)#2  (Water, 5)", "ShopMaterialPrefab(Clone)#3  (Chalk, 5)"), shop);
		Assert.Contains("A log from the forest.", shop);
		Assert.Contains(Lines("ShopToolPrefab(Clone)#1  (40)", "ShopToolPrefab(Clone)#2  (30)"), shop);
		Assert.Contains("Splits the material in the crafting chamber", shop);
		// After the tool info, ShopCloseButton no longer appears in the last buttons listing, so
		// the shop has closed.
		Assert.DoesNotContain("ShopCloseButton", shop.Substring(shop.LastIndexOf("Splits")));
	}

	[Fact]
	public void BuyingRaisesTheCostUpToTenMaterialsAndOneOfEachTool()
	{
		// Dropped over empty space, nothing is bought and the dragged copies go.
		string dropped = Paper("click z_ToolsShopButton", "drag ShopToolPrefab(Clone)#1", "click ShopCloseButton",
			"click z_MaterialsShopButton", "drag ShopMaterialPrefab(Clone)#1", "look", "buttons", "click ShopCloseButton");
		// Expenses stay at 0, and no name with a doubled (Clone) shows a dragged copy left behind.
		Assert.Contains(Lines("Expenses", "0"), dropped);
		Assert.DoesNotContain("(Clone)(Clone)", dropped);

		// The tool costs 40, and once bought it leaves the shop's list, so only one ShopToolPrefab
		// remains.
		string tool = Run("click z_ToolsShopButton", "drag ShopToolPrefab(Clone)#1 ToolsContainer", "look", "buttons", "click ShopCloseButton");
		Assert.Contains(Lines("Expenses", "40"), tool);
		Assert.DoesNotContain("ShopToolPrefab(Clone)#2", tool);

		const string buyWood = "drag ShopMaterialPrefab(Clone)#1 InventoryContainer";
		// Water is bought and put in the chamber, and then Wood is bought eleven times.
		Run("click z_MaterialsShopButton", "drag ShopMaterialPrefab(Clone)#2 InventoryContainer", "click ShopCloseButton", ToChamber, "click z_MaterialsShopButton");
		for (int i = 0; i < 11; i++)
			Run(buyWood);
		string ten = Run("click ShopCloseButton", "look", "buttons");
		// Only ten Wood are taken: 40 + 5 + 10 × 10 = 145. The eleventh drag buys nothing, a
		// second filled step image appears and the materials shop button is gone.
		Assert.Contains(Lines("Expenses", "145"), ten);
		Assert.Contains("InventoryMaterialPrefab(Clone)#10  (Wood)", ten);
		Assert.Contains("Image_Full#2", ten);
		Assert.DoesNotContain("z_MaterialsShopButton", ten);

		// A full inventory takes the water back from the chamber by selling it at half its price; its recipe step goes dark.
		string eleventh = Run("drag 1 InventoryContainer", "look", "buttons");
		Assert.Contains(Lines("Expenses", "143"), eleventh);
		Assert.Contains("InventoryMaterialPrefab(Clone)#10  (Wood)", eleventh);
		Assert.DoesNotContain("(Water)", eleventh);
		Assert.DoesNotContain("Image_Full#2", eleventh);
	}

	[Fact]
	public void SellingFromInventoryOrChamberTakesOffHalfThePrice()
	{
		string sold = Paper("click z_MaterialsShopButton", "drag ShopMaterialPrefab(Clone)#1 InventoryContainer", "drag ShopMaterialPrefab(Clone)#2 InventoryContainer",
			"click ShopCloseButton", "drag InventoryMaterialPrefab(Clone)#1 TrashButton", "wait 1", "look", ToChamber, "drag 1 TrashButton", "wait 1", "look", "buttons");
		// Wood 10 + Water 5 make 15. Selling the Wood from the inventory returns 5, leaving 10.
		// Selling the Water from the chamber leaves 7.5, displayed as 8.
		Assert.Contains(Lines("Inventory", "Water", "Expenses", "10"), sold);
		Assert.Contains(Lines("Inventory", "Expenses", "8"), sold);
		Assert.DoesNotContain("InventoryMaterialPrefab", sold);
	}

	[Fact]
	public void ChamberCombinesWaitsForPartsTakesBackAndSpoilsTheRest()
	{
		// Unlocking Medieval lets ToArchive(2) open the second era's archive.
		ProgressionController.get.UnlockEra(TechnologyEra.Medieval);
		Run(ToArchive(2));
		Run("click MaterialSelectionColumnGrid3/RecipeButton(Clone)", "click ConstructButton", "wait 1", "click z_MaterialsShopButton",
			"drag ShopMaterialPrefab(Clone)#1 InventoryContainer", "drag ShopMaterialPrefab(Clone)#2 InventoryContainer", "drag ShopMaterialPrefab(Clone)#3 InventoryContainer",
			"drag ShopMaterialPrefab(Clone)#4 InventoryContainer", "click ShopCloseButton");
		// Two drops into the chamber show Sand as item 1 and Soda Ash as item 3.
		Assert.Contains(Lines("1  (Sand)", "3  (Soda Ash)"), Run(ToChamber, ToChamber, "buttons"));
		// Dragging item 3 back removes it from the chamber list and returns Soda Ash to the
		// inventory.
		string back = Run("drag 3 InventoryContainer", "buttons");
		Assert.DoesNotContain(Environment.NewLine + "3  (Soda Ash)", back);
		Assert.Contains("(Soda Ash)", back);
		// The inventory holds Limestone, Coal, Soda Ash.
		string full = Run("drag InventoryMaterialPrefab(Clone)#3 CraftingSlotBackgroundContainer", ToChamber, "buttons");
		// After two more drops the chamber shows a single Glass Batch, and Coal is still in the
		// inventory.
		Assert.Contains("1  (Glass Batch)", full);
		Assert.Contains("InventoryMaterialPrefab(Clone)  (Coal)", full);
		// Heat melts the batch; the chamber is set to the step's temperature.
		string molten = Run("click z_ToolsShopButton", "drag ShopToolPrefab(Clone) ToolsContainer", "click ShopCloseButton",
			"click 1_InventoryToolPrefab(Clone)", "press AddButton", "wait 12", "release AddButton", "look", "buttons");
		Assert.Contains("1  (Molten Glass)", molten);
		Assert.Contains("1500.0 °C", molten);
		// Adding the remaining inventory item to the molten glass turns the chamber's content into
		// Garbage.
		Assert.Contains("1  (Garbage)", Run("drag InventoryMaterialPrefab(Clone) CraftingSlotBackgroundContainer", "buttons"));
	}

	[Fact]
	public void RangeToolChargesWhileHeldResetsAndSpoilsALoneItemAtTheExtreme()
	{
		string held = Paper("click z_ToolsShopButton", "drag ShopToolPrefab(Clone)#2 ToolsContainer", "click ShopCloseButton", "click z_MaterialsShopButton",
			"drag ShopMaterialPrefab(Clone)#1 InventoryContainer", "click ShopCloseButton", "click 1_InventoryToolPrefab(Clone)",
			"press AddButton", "wait 1", "release AddButton", "wait 2", "look");
		// Tool #2 (30) and Wood (10) cost 40. Holding AddButton for one second brings expenses to
		// 43 and the chamber to 67.1 °C.
		Assert.Contains(Lines("67.1 °C", "Wood", "23", "Expenses", "43"), held);
		// Reset brings expenses to 44, and the Wood stays in the inventory.
		string reset = Run("press ResetButton", "look");
		Assert.Contains(Lines("Inventory", "Wood", "Expenses", "44"), reset);
		// With the Wood alone in the chamber, three seconds of SubtractButton reach -100.0 °C and
		// the Wood becomes Garbage.
		string cold = Run("drag InventoryMaterialPrefab(Clone) CraftingSlotBackgroundContainer", "click 1_InventoryToolPrefab(Clone)",
			"press SubtractButton", "wait 3", "release SubtractButton", "wait 2", "look");
		Assert.Contains(Lines("-100.0 °C", "23", "Garbage"), cold);
	}

	[Fact]
	public void SeparatorSplitsByItsRuleAndChargesItsUse()
	{
		string split = Paper("click z_ToolsShopButton", "drag ShopToolPrefab(Clone)#1 ToolsContainer", "click ShopCloseButton", "click z_MaterialsShopButton",
			"drag ShopMaterialPrefab(Clone)#1 InventoryContainer", "click ShopCloseButton", ToChamber,
			"click 1_InventoryToolPrefab(Clone)", "press AddButton", "release AddButton", "wait 2", "look", "buttons");
		// Tool 40 plus Wood 10 make 50. One separation adds 5, giving 55, and splits the Wood into
		// Dust and Wood Chips, the chips staying in the chamber as item 1.
		Assert.Contains(Lines("Dust", "Wood Chips", "Expenses", "55"), split);
		Assert.Contains("1  (Wood Chips)", split);
		// Chips have no separation rule.
		Assert.Contains(Lines("Dust", "Garbage", "Expenses", "60"), Run("press AddButton", "release AddButton", "wait 2", "look"));
	}

	[Fact]
	public void RecipeStepShowsItsDescription()
	{
		// Clicking the first step image shows its description, and the second look comes after
		// CloseButton.
		string step = Paper("click Image_Empty#1", "look", "click CloseButton", "look");
		Assert.Contains(Lines("Water", "Buy Water in the material shop."), step);
		// Counting the splits shows the description appears in exactly one of the two looks, so
		// CloseButton hides it.
		Assert.Equal(1, step.Split("Buy Water in").Length - 1);
	}

	[Fact]
	public void CompletingTheTargetScoresItAndHandsItToTheCity()
	{
		Run(ToArchive(1));
		string made = Run(CraftPaper);
		// The intermediate step reports Wood Pulp before heat finishes the paper, which is shown
		// with 97.
		Assert.Contains(Lines("Wood Pulp", "Max: Look, wood pulp! Now dry it with a little heat."), made);
		Assert.Contains(Lines("Wood Pulp Paper", "You made paper! Give it to a citizen who needs paper.", "97"), made);
		string city = Run("click TechnologyCompleteButton", "wait 1", "look", "buttons");
		// Back in the city, the delivered paper is announced with "+ 3" and listed under its name,
		// next to funds of 1000.
		Assert.Contains(Lines("scene: City", "+ 3", "97", "Wood Pulp Paper", "1000", "3"), city);
		Assert.Contains("TechnologyButton", city);
	}

	[Fact]
	public void LeavingAsksFirstAndIsBlockedInTheTutorial()
	{
		string archive = Paper("click ShowLeaveSceneForArchivePopupButton", "look", "click LeaveSceneButton", "wait 1", "look");
		// The archive leave popup warns that the current crafting is lost, and confirming it opens
		// the recipe archive.
		Assert.Contains("Go back to the technology archive? What you are crafting now will be lost.", archive);
		Assert.Contains("scene: RecipeSelection", archive);
		string city = Run("click RecipeButton(Clone)#3", "click ConstructButton", "wait 1", "click ShowLeaveSceneForWorldPopupButton",
			"click HideLeaveScenePopupButton", "look", "click ShowLeaveSceneForWorldPopupButton", "click LeaveSceneButton", "wait 1", "look");
		Assert.Contains(Lines("scene: Crafting", "Inventory"), city);
		Assert.Contains("scene: City", city);
		// The clay brick starts the crafting tutorial.
		string tutorial = Run("click CraftingButton", "wait 1", "click RecipeButton(Clone)#1", "click ConstructButton", "wait 1",
			"click ShowLeaveSceneForWorldPopupButton", "look");
		// In the brick's tutorial the world leave button shows the tutorial's welcome instead of
		// the leave question.
		Assert.Contains("Welcome to the laboratory!", tutorial);
		Assert.DoesNotContain("Go back to the city?", tutorial);
	}
}
