/*
 * Drives a new game through scripted UI commands: start reaches the first era's city with its
 * tutorial skipped, while brick and paper buy materials and tools, craft a technology in the
 * laboratory and return to the city. Each test joins these groups through Run into one Do call. It
 * then asserts on the text that look and buttons produce, on scene objects found by name, and on
 * PlayerPrefs keys the game saves. Restart is used between steps to check that what the city
 * showed survives reloading the save.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The city's jobs, played from a new game's first era (its tutorial skipped), with technologies
/// crafted in the laboratory.
/// </summary>
public class CityTests : Play
{
	static readonly string[] start = { "click StartNewGameCheckButton", "wait 1", "click 1/EraSelectClickButton",
		"click LoadIntoNewEraButton", "wait 1", "click ContinueButton", "wait 1", "click SkipButton", "wait 1" };

	// A clay brick (its crafting-only tutorial skipped), back to the city.
	static readonly string[] brick = { "click CraftingButton", "wait 1", "click RecipeButton(Clone)#1", "click ConstructButton",
		"wait 1", "click SkipButton", "click z_MaterialsShopButton", "drag ShopMaterialPrefab(Clone)#1 InventoryContainer",
		"drag ShopMaterialPrefab(Clone)#2 InventoryContainer", "click HideShopButton", "click z_ToolsShopButton",
		"drag ShopToolPrefab(Clone)#1 ToolsContainer", "drag ShopToolPrefab(Clone)#1 ToolsContainer", "click HideShopButton",
		"drag InventoryMaterialPrefab(Clone)#1 CraftingSlotBackgroundContainer",
		"drag InventoryMaterialPrefab(Clone)#1 CraftingSlotBackgroundContainer", "wait 1",
		"click 1_InventoryToolPrefab(Clone)", "press AddButton", "wait 4",
		"click 2_InventoryToolPrefab(Clone)", "press AddButton", "wait 10", "click TechnologyCompleteButton", "wait 1" };

	/// <summary>
	/// Wood Pulp Paper, the third recipe, has no SkipButton step, since only the brick's crafting
	/// shows a tutorial. The first tool runs for two seconds and is released before the second Wood
	/// goes in, and only then is heat held.
	/// </summary>
	static readonly string[] paper = { "click CraftingButton", "wait 1", "click RecipeButton(Clone)#3", "click ConstructButton",
		"wait 1", "click z_MaterialsShopButton", "drag ShopMaterialPrefab(Clone)#1 InventoryContainer",
		"drag ShopMaterialPrefab(Clone)#2 InventoryContainer", "click HideShopButton", "click z_ToolsShopButton",
		"drag ShopToolPrefab(Clone)#1 ToolsContainer", "drag ShopToolPrefab(Clone)#1 ToolsContainer", "click HideShopButton",
		"drag InventoryMaterialPrefab(Clone)#1 CraftingSlotBackgroundContainer", "wait 1",
		"click 1_InventoryToolPrefab(Clone)", "press AddButton", "wait 2", "release AddButton",
		"drag InventoryMaterialPrefab(Clone)#1 CraftingSlotBackgroundContainer",
		"click 2_InventoryToolPrefab(Clone)", "press AddButton", "wait 3", "click TechnologyCompleteButton", "wait 1" };

	/// <summary>
	/// Flattens the command groups, keeping their order, into one array for a single Do call, so
	/// start, brick and paper can be combined freely per test.
	/// </summary>
	string Run(params string[][] parts)
	{
		return Do(parts.SelectMany(p => p).ToArray());
	}

	/// <summary>
	/// Splitting the output into its lines lets Contains and DoesNotContain on the array match a
	/// whole displayed line, so "77" is not found inside a longer value such as the funds.
	/// </summary>
	static string[] Lines(string shown)
	{
		return shown.Split('\n');
	}

	/// <summary>
	/// World x of the main camera, read before and after a drag to detect panning and compared
	/// again after a scene change or reload.
	/// </summary>
	static float CameraX
	{
		get { return Camera.main.transform.position.x; }
	}

	[Fact]
	public void CityLoadsFromTheEraSave()
	{
		string city = Run(start, brick, new[] { "look" });
		Assert.Contains("+ 3", city);
		// Each building must stand exactly on its named slot once the era has loaded.
		Assert.Equal(GameObject.Find("Slot_House1_0").transform.position.x, GameObject.Find("House1").transform.position.x);
		Assert.Equal(GameObject.Find("Slot_Market_4").transform.position.x, GameObject.Find("Market").transform.position.x);

		// After the restart, the rolling save button reopens the city directly. The crafted Clay
		// Brick, both buildings and the second speech bubble come back, but the "+ 3" shown when
		// the brick first arrived does not.
		Restart();
		string again = Do("click ContinueRollingSaveButton", "wait 1", "look", "buttons");
		Assert.Contains("scene: City", again);
		Assert.Contains("1000\n3\n", again);
		Assert.Contains("Clay Brick", again);
		Assert.Contains("House1\nMarket", again);
		Assert.Contains("SpeechBubbleWidget(Clone)#2", again);
		Assert.DoesNotContain("+ 3", again);
		Assert.DoesNotContain("exception", city + again);
	}

	[Fact]
	public void TappingOrPressingTheCitizenRevealsItsNeedAndTogglesTheBubble()
	{
		// After fourteen seconds in the city the need text is still not shown; it only appears
		// once revealed.
		string waited = Run(start, new[] { "wait 14", "look" });
		Assert.DoesNotContain("I need bricks", waited);

		// The bubble sits right of and above the citizen's top corner, and lower bubbles draw over higher ones.
		Habitant habitant = GameObject.Find("Habitant").GetComponent<Habitant>();
		Bounds box = habitant.GetComponent<BoxCollider2D>().bounds;
		// The collider's top-right corner is converted from the main camera's world space into the
		// UI camera's, so it can be compared with the bubble's position, which is in UI space.
		Vector2 corner = MainCamera.instance.WorldPositionFromCameraToCamera(UICamera.mainCamera, new Vector2(box.max.x, box.max.y));
		Transform bubble = habitant._speechBubbleWidget.transform;
		Assert.Equal(corner.x + 0.31f, bubble.position.x, 4);
		Assert.Equal(corner.y + 0.1f, bubble.position.y, 4);
		UIWidget prefabWidget = SpeechBubbleGUI.instance.speechBubbleWidgetPrefab.GetComponentsInChildren<UIWidget>()[0];
		// For a bubble at y 2.5 the depth is the prefab's depth plus round((13 - 2.5) × 100) =
		// 1050, so a bubble lower on screen gets a larger depth and draws on top.
		Assert.Equal(prefabWidget.depth + Mathf.RoundToInt((13f - bubble.position.y) * 100), bubble.GetComponentsInChildren<UIWidget>()[0].depth);

		// The first tap shows the need and the second hides it again.
		Assert.Contains("I need bricks", Do("tap Habitant", "look"));
		Assert.DoesNotContain("I need bricks", Do("tap Habitant", "look"));
		// Clicking the bubble itself also reveals the need, and only the brick need, not the paper
		// one.
		string pressed = Do("click SpeechBubbleWidget(Clone)#1", "look");
		Assert.Contains("I need bricks", pressed);
		Assert.DoesNotContain("I need paper", pressed);
		Assert.DoesNotContain("exception", waited + pressed);
	}

	[Fact]
	public void CraftedTechnologiesAreListedWithTheirInfo()
	{
		string city = Run(start, brick, new[] { "look" });
		Assert.Contains("Clay Brick", city);
		Assert.DoesNotContain("fired in a kiln", city);

		// The technology button opens an info popup with the brick's description, and hiding the
		// popup removes that text again.
		Assert.Contains("A brick of clay fired in a kiln.", Do("click TechnologyButton", "look"));
		Assert.DoesNotContain("fired in a kiln", Do("click HideTechnologyInfoPopupButton", "look"));
	}

	[Fact]
	public void DeliveringATechnologyFulfilsTheNeed()
	{
		// Held, the needing citizen's bubble previews the reward: the catalog price of bricks less the brick's crafting cost.
		string held = Run(start, brick, new[] { "wait 14", "press TechnologyButton", "wait 2", "look" });
		// If the stored score were 100, the preview would read +150 on a line of its own; the line
		// breaks around it keep the number from matching inside a longer one.
		int refund = 250 - PlayerPrefs.GetInt("TechScore_Brick_1");
		Assert.Contains("\n+" + refund + "\n", held);

		// Let go over the list, or dropped on it, it goes back there, and the city pans again.
		string wrong = Do("release TechnologyButton", "drag TechnologyButton TechnologyGrid", "drag TechnologyButton Habitant#2", "wait 3", "look");
		Assert.Contains("Clay Brick", wrong);
		Assert.DoesNotContain("+" + refund, wrong);
		float x = CameraX;
		// Any change in the camera's x counts as a pan.
		Do("drag Slot_Industry_2 Slot_PowerPlant_3");
		Assert.NotEqual(x, CameraX);
		Assert.Equal(1000, PlayerPrefs.GetInt("Funds"));
		Assert.Contains("\"completedAmount\":0}],\"era\":1", PlayerPrefs.GetString("BuildingHistory"));

		// Funds rise by that reward.
		string given = Do("drag TechnologyButton Habitant", "wait 1", "look");
		Assert.Contains("+ " + refund + "\n", given);
		Assert.Contains("\n" + (1000 + refund) + "\n", given);
		Assert.DoesNotContain("Clay Brick", given);
		// The delivered brick leaves CraftedTechnologies empty, and the first building's saved
		// requirement now reads completedAmount 1 of requiredAmount 1.
		Assert.Equal("[]", PlayerPrefs.GetString("CraftedTechnologies"));
		Assert.StartsWith("[{\"buildingType\":0,\"happiness\":55,\"sustainability\":90,\"showParticles\":false,\"buildingRequirements\":[{\"requiredTechnology\":53,\"requiredAmount\":1,\"completedAmount\":1}]",
			PlayerPrefs.GetString("BuildingHistory"));
		Assert.Equal(85, City_GameController.instance.buildingController.averageSustainability);
		Assert.DoesNotContain("exception", held + wrong + given);
	}

	[Fact]
	public void CompletingTheCityEndsTheEra()
	{
		// After the first delivery the remaining technology becomes TechnologyButton#1 again, so
		// the same name is dragged to the second citizen.
		string end = Run(start, brick, paper, new[] { "wait 14", "drag TechnologyButton#1 Habitant#1",
			"drag TechnologyButton#1 Habitant#2", "click CraftingButton", "wait 3", "look" });
		// With both needs met the era's end popup opens, and a blockPanel over the city stops the
		// CraftingButton click.
		Assert.Contains("covered: CraftingButton lies under blockPanel", end);
		int score = PlayerPrefs.GetInt("TotalScore");
		// The next era's index is unlocked, and the Primitive era's score list holds exactly this
		// total score.
		Assert.Equal(1, PlayerPrefs.GetInt("UnlockedEraIdx"));
		Assert.Equal("[" + score + "]", PlayerPrefs.GetString("EraScores_Primitive"));
		// The popup shows the funds, 88%, 2 and the total score on consecutive lines.
		Assert.Contains(PlayerPrefs.GetInt("Funds") + "\n88%\n2\n" + score + "\n", end);

		// The second era, now unlocked, offers a new game.
		string next = Do("click ContinueFromEndEraPopupButton", "wait 1", "click 2/EraSelectClickButton", "buttons");
		Assert.Contains("LoadIntoNewEraButton", next);
		Assert.DoesNotContain("exception", end + next);
	}

	[Fact]
	public void TheLastEraEndsAtTheChapterIntroWithPagedTechnologies()
	{
		// Far Future lies five eras of crafting away: its save is written, one delivery short of done.
		PlayerPrefs.SetInt("CurrentEra", (int)TechnologyEra.FarFuture);
		PlayerPrefs.SetInt("SaveStarted", 1);
		PlayerPrefs.SetString("BuildingHistory", "[{\"buildingType\":\"Hospital\",\"era\":\"FarFuture\",\"buildingRequirements\":[{\"requiredTechnology\":\"NanoRobots\",\"requiredAmount\":1,\"completedAmount\":1}]}," +
			"{\"buildingType\":\"PowerPlant\",\"era\":\"FarFuture\",\"buildingRequirements\":[{\"requiredTechnology\":\"FuelCells\",\"requiredAmount\":1,\"completedAmount\":0}]}]");
		PlayerPrefs.SetString("CraftedTechnologies", "[{\"type\":\"FuelCells_1\"}]");
		// Seven records of material 560 with star counts 11, 22 and so on up to 77: one more than
		// a page of the end popup shows.
		PlayerPrefs.SetString("TechRecords", "[" + string.Join(",", Enumerable.Range(1, 7).Select(n => "{\"materialType\":560,\"starCount\":" + (n * 11) + "}")) + "]");
		Restart();

		string end = Do("click ContinueRollingSaveButton", "wait 14", "drag TechnologyButton Habitant#2", "wait 6", "look", "buttons");
		// The first page lists the first six star counts and has no left arrow.
		Assert.Contains("11\n22\n33\n44\n55\n66\n", end);
		Assert.DoesNotContain("77", Lines(end));
		Assert.DoesNotContain("ShiftCraftedTechsLeftButton", end);
		// The right arrow pages to the seventh count alone, and then the right arrow hides itself.
		string page = Do("click ShiftCraftedTechsRightButton", "look", "buttons");
		Assert.Contains("77", Lines(page));
		Assert.DoesNotContain("66", Lines(page));
		Assert.DoesNotContain("ShiftCraftedTechsRightButton", page);

		// Ending the last era leads to the chapter intro's closing message instead of era select,
		// and the unlocked era index reaches 6.
		string intro = Do("click ContinueFromEndEraPopupButton", "wait 1", "look");
		Assert.Contains("scene: ChapterIntro", intro);
		Assert.Contains("Thank you for playing!", intro);
		Assert.Equal(6, PlayerPrefs.GetInt("UnlockedEraIdx"));
		string menu = Do("click ContinueButton", "wait 1", "look", "buttons");
		Assert.Contains("scene: MainMenu", menu);
		// The finished save is no longer offered to continue, and after another restart the
		// ShowEnding key is absent.
		Assert.DoesNotContain("ContinueRollingSaveButton", menu);
		Restart();
		Assert.False(PlayerPrefs.HasKey("ShowEnding"));
		Assert.DoesNotContain("exception", end + page + intro + menu);
	}

	[Fact]
	public void DraggingTheCityPansTheCameraWhichKeepsItsPlace()
	{
		// Dragging from one slot to another moves the camera more than five units to the left.
		Run(start, new[] { "drag Slot_Industry_2 Slot_PowerPlant_3" });
		float x = CameraX;
		Assert.True(x < -5f, "camera at " + x);

		// Leaving for the laboratory and coming back keeps the exact x, and so does reloading the
		// save after Restart.
		Do("click CraftingButton", "wait 1", "click CityButton", "wait 1");
		Assert.Equal(x, CameraX);
		Restart();
		string city = Do("click ContinueRollingSaveButton", "wait 1", "look");
		Assert.Contains("scene: City", city);
		Assert.Equal(x, CameraX);
	}

	[Fact]
	public void SceneButtonsGoToTheArchiveAndBackAndToTheMenu()
	{
		// A need is revealed by the tap, and the CraftingButton then opens the recipe archive.
		Run(start, new[] { "wait 14", "tap Habitant" });
		Assert.Contains("scene: RecipeSelection", Do("click CraftingButton", "wait 1", "look"));

		// The revealed need was saved on leaving the city.
		Restart();
		Assert.Contains("I need bricks", Do("click ContinueRollingSaveButton", "wait 1", "look"));
		// From the archive, CityButton returns to the city, and GoToMenuButton then leads to the
		// main menu.
		Assert.Contains("scene: City", Do("click CraftingButton", "wait 1", "click CityButton", "wait 1", "look"));
		Assert.Contains("scene: MainMenu", Do("click GoToMenuButton", "wait 1", "look"));
	}
}
