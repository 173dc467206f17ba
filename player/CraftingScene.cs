using UnityEngine;

/// <summary>
/// The Crafting scene: "CraftingController", "CraftingGUI" and "ShopGUI" with the prefabs they
/// spawn (inventory items and tools, shop items, crafting slot items, recipe grid cells, tool
/// indicators), the named drop targets (InventoryContainer, ToolsContainer, ShopContainer,
/// CraftingSlotBackgroundContainer, TrashButton, ShopItemsGrid), the cameras and labels found by
/// name, the popups with their buttons and the tutorial steps 7-23.
/// </summary>
public static class CraftingScene
{
	public static void Build()
	{
		GameObject uiRoot = Kit.UIRoot();
		Kit.Obj<Camera>("Camera_CraftingParticles").cullingMask = 0;
		Kit.Obj<Camera>("Camera_Expenses").cullingMask = 0;
		GameObject dragDropRoot = Kit.Obj("DragDropRoot", uiRoot);
		dragDropRoot.AddComponent<UIDragDropRoot>();
		Kit.Obj("GfxFeedbackPanel", uiRoot);

		GameObject controllerObject = Kit.Obj("CraftingController");
		CraftingController controller = controllerObject.AddComponent<CraftingController>();
		GameObject guiObject = Kit.Obj("CraftingGUI", uiRoot);
		CraftingGUI gui = guiObject.AddComponent<CraftingGUI>();
		GameObject shopObject = Kit.Obj("ShopGUI", uiRoot);
		ShopGUI shop = shopObject.AddComponent<ShopGUI>();
		controller.gui = gui;
		gui.dragDropRoot = dragDropRoot;

		// Inventory: bought materials, with the button that opens the material shop.
		GameObject inventory = Kit.Obj("InventoryContainer", uiRoot);
		inventory.AddComponent<UIDragDropContainer>();
		GameObject inventoryGrid = Kit.Obj("InventoryGrid", inventory);
		inventoryGrid.AddComponent<UIGrid>();
		controller.inventoryGridObject = inventoryGrid;
		gui.materialInventoryAddButtonObject = Kit.Button("z_MaterialsShopButton", inventoryGrid, shop.ShowMaterialShop).gameObject;
		// A bought material; dragged to the crafting chamber or the trash.
		controller.inventoryMaterialPrefab = Item<InventoryMaterialObject>("InventoryMaterialPrefab", true);

		// Tools: bought tools, with the button that opens the tool shop.
		GameObject tools = Kit.Obj("ToolsContainer", uiRoot);
		tools.AddComponent<UIDragDropContainer>();
		GameObject toolsGrid = Kit.Obj("ToolsGrid", tools);
		toolsGrid.AddComponent<UIGrid>();
		controller.toolGridObject = toolsGrid;
		gui.toolInventoryAddButtonObject = Kit.Button("z_ToolsShopButton", toolsGrid, shop.ShowToolShop).gameObject;
		controller.inventoryToolPrefab = InventoryToolPrefab();

		// The crafting chamber.
		GameObject slot = Kit.Obj("CraftingSlotBackgroundContainer", uiRoot);
		slot.AddComponent<UIDragDropContainer>();
		GameObject slotTable = Kit.Obj("CraftingSlotTable", slot);
		slotTable.AddComponent<UIGrid>();
		controller.craftingSlotTableObject = slotTable;
		// A material in the crafting chamber; dragged back to the inventory or to the trash.
		controller.craftingSlotItemPrefab = Item<CraftingSlotItem>("CraftingSlotItem", true);

		// The recipe tree; its lines are drawn two levels above the grid.
		GameObject recipePanel = Kit.Obj("RecipePanel", uiRoot);
		GameObject recipeBackground = Kit.Obj("RecipeBackground", recipePanel);
		GameObject recipeGrid = Kit.Obj("RecipeGrid", recipeBackground);
		recipeGrid.AddComponent<UIGrid>();
		controller.recipeGridObject = recipeGrid;
		controller.recipeButtonPrefab = RecipeGridObjectPrefab();

		// Expenses, where items are dropped to be sold.
		GameObject expenses = Kit.Obj("ExpensesPanel", uiRoot);
		gui.expensesPanelObject = expenses;
		UILabel expensesHeader = Kit.Obj<UILabel>("ExpensesLabel", expenses);
		UILabel expensesValue = Kit.Obj<UILabel>("ExpensesValueLabel", expenses);
		Kit.Obj("TrashButton", expenses);
		gui.costLabel = expensesValue;
		shop.trashLabel = expensesHeader;
		shop.expensesLabel = expensesValue;

		gui.toolIndicatorPrefab = ToolIndicatorPrefab();
		gui.toolIndicatorBackgroundHeights = new int[] { 0, 60, 110, 160, 210 };

		// Popups of the crafting GUI.
		gui.recipeGridPopupObject = Kit.Obj("RecipePopupPanel", uiRoot, false);
		GameObject recipePopupBackground = Kit.Obj("PopupBackground", gui.recipeGridPopupObject);
		Kit.Obj<RecipeInfoCloseButton>("CloseButton", recipePopupBackground).gui = gui;

		gui.intermediateStepPopupObject = Kit.Obj("intermediateStepPopupObject", guiObject, false);
		Kit.Obj<IntermediateStepContinueButton>("IntermediateStepContinueButton", gui.intermediateStepPopupObject).gui = gui;

		gui.completedTechnologyPopupObject = Kit.Obj("completedTechnologyPopupObject", guiObject, false);
		GameObject completedContinue = Kit.Obj("TechnologyCompleteButton", gui.completedTechnologyPopupObject);
		completedContinue.AddComponent<TutorialTechnologyCompleteButtonHack>();
		completedContinue.AddComponent<SceneChangeButton>().levelToLoad = LevelLoader.LevelNames.City;

		Kit.Button("ShowLeaveSceneForWorldPopupButton", guiObject, gui.ShowLeaveSceneForWorldPopup);
		Kit.Button("ShowLeaveSceneForArchivePopupButton", guiObject, gui.ShowLeaveSceneForArchivePopup);
		gui.leaveScenePopupObject = Kit.Obj("leaveScenePopupObject", guiObject, false);
		Kit.Button("LeaveSceneButton", gui.leaveScenePopupObject, gui.LeaveScene);
		Kit.Button("HideLeaveScenePopupButton", gui.leaveScenePopupObject, gui.HideLeaveScenePopup);

		AchievementsPanel.Build(gui, guiObject, gui.ShowAchievementsPanel, gui.HideAchievementsPanel, gui.AchievementsReturnButton);

		// Shown by AchievementsController for 3 seconds; a click opens the achievement.
		GameObject craftingPanel = Kit.Obj("CraftingPanel", uiRoot);
		GameObject unlocked = Kit.Obj("AchievementUnlocked", craftingPanel, false);
		Kit.Obj<AchievementPopupButton>("AchievementPopupButton", unlocked);

		// The shop: items are dragged from its grid to the inventory or the tools.
		shop.shopPanel = Kit.Obj("shopPanel", shopObject, false);
		GameObject shopContainer = Kit.Obj("ShopContainer", shop.shopPanel);
		shopContainer.AddComponent<UIDragDropContainer>();
		shop.shopGridObject = Kit.Obj("ShopItemsGrid", shopContainer);
		shop.shopGridObject.AddComponent<UIGrid>();
		Kit.Obj<ShopCloseButton>("ShopCloseButton", shop.shopPanel).gui = shop;
		Kit.Button("HideShopButton", shop.shopPanel, shop.HideShop);
		Kit.Button("ToggleShopButton", shopObject, shop.ToggleShop);
		// Shop items: a clone is dragged to the inventory or the tools to buy it.
		shop.shopMaterialPrefab = Item<CraftingMaterialObject>("ShopMaterialPrefab", false);
		shop.shopToolPrefab = Item<CraftingToolObject>("ShopToolPrefab", false);

		shop.shopItemInfoPanel = Kit.Obj("ShopItemPurchasePopupPanel", shopObject, false);
		GameObject buyBackground = Kit.Obj("PopupBackground", shop.shopItemInfoPanel);
		GameObject buy = Kit.Obj("BuyButton", buyBackground);
		shop.itemPurchaseButton = buy.AddComponent<CraftingItemPurchaseButton>();
		Kit.Obj<UILabel>("Label", buy);
		Kit.Obj<ShopItemInfoCloseButton>("ShopItemInfoCloseButton", buyBackground).gui = shop;

		shop.itemInfoPanel = Kit.Obj("itemInfoPanel", shopObject, false);
		Kit.Obj<ItemInfoCloseButton>("ItemInfoCloseButton", shop.itemInfoPanel).gui = shop;

		GameObject tutorials = Tutorials.Panel(uiRoot);
		Tutorials.Next(tutorials, 7);
		Tutorials.Continue<TutorialEightButtonHack>(Tutorials.Step(tutorials, 8));
		Tutorials.Continue<TutorialNineButtonHack>(Tutorials.Step(tutorials, 9));
		Tutorials.Continue<TutorialTenButtonHack>(Tutorials.Step(tutorials, 10));
		Tutorials.Step(tutorials, 11);
		Tutorials.Step(tutorials, 12);
		Tutorials.Step(tutorials, 13);
		Tutorials.Continue<TutorialFourteenButtonHack>(Tutorials.Step(tutorials, 14));
		Tutorials.Next(tutorials, 15);
		Tutorials.Continue<TutorialSixteenButtonHack>(Tutorials.Step(tutorials, 16));
		Tutorials.Continue<TutorialSeventeenButtonHack>(Tutorials.Step(tutorials, 17));
		Tutorials.Continue<TutorialEighteenButtonHack>(Tutorials.Step(tutorials, 18));
		Tutorials.Step(tutorials, 19);
		Tutorials.Step(tutorials, 20);
		Tutorials.Step(tutorials, 21);
		Tutorials.Step(tutorials, 22);
		Tutorials.Continue<TutorialTwentyThreeButtonHack>(Tutorials.Step(tutorials, 23));
	}

	/// <summary>
	/// A dragged item: its sprite and button, and its label where it shows one.
	/// </summary>
	static GameObject Item<T>(string name, bool label) where T : Component
	{
		GameObject item = Kit.Prefab<T>(name).gameObject;
		item.AddComponent<UISprite>();
		item.AddComponent<UIButton>();
		if (label)
			Kit.PrefabChild("Label", item).AddComponent<UILabel>();
		return item;
	}

	/// <summary>
	/// A bought tool: click to switch it on, then its add / subtract / reset buttons are held.
	/// </summary>
	static GameObject InventoryToolPrefab()
	{
		InventoryToolObject tool = Kit.Prefab<InventoryToolObject>("InventoryToolPrefab");
		tool.gameObject.AddComponent<UIButtonScale>();
		GameObject active = Kit.PrefabChild("Active", tool.gameObject);
		Kit.PrefabChild("AddButton", active).AddComponent<CraftingToolAddButton>();
		Kit.PrefabChild("SubtractButton", active).AddComponent<CraftingToolSubtractButton>();
		GameObject reset = Kit.PrefabChild("ResetButton", active);
		reset.AddComponent<CraftingToolResetButton>();
		Kit.PrefabChild("Label", reset).AddComponent<UILabel>();
		Kit.PrefabChild("Inactive", tool.gameObject);
		return tool.gameObject;
	}

	/// <summary>
	/// A cell of the recipe tree: its full or empty image is the button that shows the step.
	/// </summary>
	static GameObject RecipeGridObjectPrefab()
	{
		RecipeGridObject cell = Kit.Prefab<RecipeGridObject>("RecipeGridObject");
		Kit.PrefabChild("Image_Full", cell.gameObject).AddComponent<UIButton>().onClick.Add(new EventDelegate(cell.Pressed));
		Kit.PrefabChild("Image_Empty", cell.gameObject).AddComponent<UIButton>().onClick.Add(new EventDelegate(cell.Pressed));
		return cell.gameObject;
	}

	static GameObject ToolIndicatorPrefab()
	{
		ToolIndicator indicator = Kit.Prefab<ToolIndicator>("ToolIndicator");
		indicator.gameObject.AddComponent<UISprite>();
		Kit.PrefabChild("Label", indicator.gameObject).AddComponent<UILabel>();
		return indicator.gameObject;
	}
}
