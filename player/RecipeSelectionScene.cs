using UnityEngine;

/// <summary>
/// The RecipeSelection scene (the technology archive): RecipeSelectionGUI (found by name) with the
/// recipe button prefab, the recipe choice popup with its construct and close buttons, the crafted
/// technology list, the tutorial steps 5 and 6, and the ways back to City and the menu.
/// </summary>
public static class RecipeSelectionScene
{
	public static void Build()
	{
		GameObject uiRoot = Kit.UIRoot();
		GameObject guiObject = Kit.Obj("RecipeSelectionGUI", uiRoot);
		RecipeSelectionGUI gui = guiObject.AddComponent<RecipeSelectionGUI>();

		gui.recipeButtonPrefab = Kit.Prefab<RecipeButton>("RecipeButton").gameObject;
		// What a button shows by icons, as text: the lock, "New" and the stars.
		Kit.PrefabChild("LockedSprite", gui.recipeButtonPrefab).AddComponent<UILabel>().text = "Locked";
		Kit.PrefabChild("NewLabel", gui.recipeButtonPrefab).AddComponent<UILabel>().text = "New";
		gui.starPrefab = Kit.Prefab<UILabel>("Star").gameObject;
		gui.starPrefab.GetComponent<UILabel>().text = "★";
		gui.emptyStarPrefab = Kit.Prefab<UILabel>("EmptyStar").gameObject;
		gui.emptyStarPrefab.GetComponent<UILabel>().text = "☆";
		gui.leftButton = Kit.Button("ShiftLeftButton", guiObject, gui.ShiftLeft);
		gui.rightButton = Kit.Button("ShiftRightButton", guiObject, gui.ShiftRight);

		// Column headers: the set names over the four columns of a page.
		gui.columnHeaderObjects = new GameObject[4];
		for (int i = 0; i < gui.columnHeaderObjects.Length; i++)
		{
			gui.columnHeaderObjects[i] = Kit.Obj("ColumnHeader" + (i + 1), guiObject);
			gui.columnHeaderObjects[i].AddComponent<UILabel>();
		}

		// The choice popup of one technology: Construct starts crafting it.
		gui.recipeChoicePopup = Kit.Obj("recipeChoicePopup", guiObject, false);
		GameObject background = Kit.Obj("PopupBackground", gui.recipeChoicePopup);
		GameObject construct = Kit.Obj("ConstructButton", background);
		construct.AddComponent<RecipeSelectionConstructButton>();
		Kit.Obj<UILabel>("Label", construct);
		Kit.Obj<RecipeCloseButton>("CloseButton", background).gui = gui;

		gui.technologyInfoPanel = Kit.Obj("technologyInfoPanel", guiObject, false);
		Kit.Button("HideTechnologyInfoPopupButton", gui.technologyInfoPanel, gui.HideTechnologyInfoPopup);

		// Crafted technologies not handed out yet; a tap shows their info.
		TechnologyGUI technologies = Kit.Obj<TechnologyGUI>("TechnologyGUI", uiRoot);
		technologies.technologyGrid = Kit.Obj<UIGrid>("TechnologyGrid", technologies.gameObject);
		technologies.technologyWidgetPrefab = CityScene.TechnologyWidgetPrefab();

		Kit.Obj<FundWidget>("FundWidget", uiRoot);
		Kit.Obj<StarsWidget>("StarsWidget", uiRoot);

		Kit.Obj<SceneChangeButton>("CityButton", uiRoot).levelToLoad = LevelLoader.LevelNames.City;
		Kit.Obj<GoToMenuButton>("GoToMenuButton", uiRoot);

		GameObject tutorials = Tutorials.Panel(uiRoot);
		Tutorials.Next(tutorials, 5);
		// Step 6: its continue button shows after the clay brick is chosen, with the next page.
		TutorialNextButtonSimple six = Tutorials.Next(tutorials, 6);
		six.additionalPagesLookups = new string[] { "Tutorial_6_Construct" };
		six.dontAutoContinueTutorialStep = true;
	}
}
