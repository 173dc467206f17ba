/*
 * Drives the game through text commands such as click, wait, drag, press, release, type, look and
 * buttons, and checks the printed output, the captured log, PlayerPrefs and the total score.
 * LoggedPlay adds a way to capture the log and a way to write a save for an era before a Restart.
 * The achievement tests cover unlocking when a city loads and from crafting results, the
 * achievements panel in three scenes, and scene music and effect sounds. The analytics test runs
 * next to a CompetitionServerRun fixture and checks the events logged for a new game, a completed
 * era, the completed game and a school score.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Play with the game's log at hand and a save made to order.
/// </summary>
public abstract class LoggedPlay : Play
{
	/// <summary>
	/// Runs the commands with the log (standard error) captured; returns what they printed, then the log.
	/// </summary>
	protected string Logged(params string[] lines)
	{
		// Keeps the old writer so the finally block can put it back even when Do throws; otherwise
		// later tests would log into this StringWriter.
		TextWriter err = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		// The left operand runs first, so the log is read only after every command has run and
		// follows their output.
		try { return Do(lines) + log; }
		finally { Console.SetError(err); }
	}

	/// <summary>
	/// A save running in the era with these technologies crafted and not yet handed out.
	/// </summary>
	protected void Save(TechnologyEra era, params BaseMaterialType[] crafted)
	{
		// Each crafted entry adds one technology, so a repeated type, as with five bricks, is
		// stored that many times.
		SaveController.instance.SetupSaveForEra(era);
		foreach (BaseMaterialType type in crafted)
			SaveController.instance.AddBaseTechnology(new BaseTechnology { type = type });
	}
}

public class AchievementsTests : LoggedPlay
{
	static readonly string NL = Environment.NewLine;

	/// <summary>
	/// Counts scene objects with exactly this name that SceneQuery reports active; gives 0 when
	/// there are none.
	/// </summary>
	static int Shown(string name)
	{
		int n = 0;
		foreach (GameObject go in EngineHost.SceneObjects())
			if (go.name == name && SceneQuery.IsActive(go))
				n++;
		return n;
	}

	[Fact]
	public void CityChecksAMomentAfterLoadingAndUnlocksEachOnce()
	{
		BaseMaterialType brick = BaseMaterialType.Brick_2;
		Save(TechnologyEra.Modern, brick, brick, brick, brick, brick, BaseMaterialType.Paper_1, BaseMaterialType.Paper_2);
		Restart();
		// One second after loading, the popup is not yet there; the next wait shows it.
		string loaded = Do("click ContinueRollingSaveButton", "wait 1", "look");
		Assert.DoesNotContain("The Order of the Masons", loaded);
		string popup = Logged("wait 1", "look");
		Assert.Contains("The Order of the Masons" + NL + "+100", popup);
		Assert.Contains("Analytics: achievementUnlocked {achievement=The Order of the Masons}", popup);
		Assert.Equal(1, PlayerPrefs.GetInt("Achievement_Masons"));
		// The score matches the +100 that the popup shows.
		Assert.Equal(100, ProgressionController.get.totalScore);
		// Three seconds later the popup has gone.
		Assert.DoesNotContain("Masons", Do("wait 3", "look"));

		// Loading the same save again through the menu shows no popup and adds no score.
		string again = Logged("click GoToMenuButton", "wait 1", "click ContinueRollingSaveButton", "wait 3", "look");
		Assert.DoesNotContain("Masons", again);
		Assert.Equal(100, ProgressionController.get.totalScore);

		// Stone paper, the third kind, crafted by play: back in the city the writer's achievement unlocks.
		string writer = Do("click CraftingButton", "wait 1", "click RecipeButton(Clone)#5", "click ConstructButton", "wait 1",
			"click z_MaterialsShopButton", "drag ShopMaterialPrefab(Clone)#1 InventoryContainer", "click z_ToolsShopButton",
			"drag ShopToolPrefab(Clone) ToolsContainer", "click HideShopButton", "drag InventoryMaterialPrefab(Clone) CraftingSlotBackgroundContainer",
			"click 1_InventoryToolPrefab(Clone)", "press AddButton", "wait 7", "click TechnologyCompleteButton", "wait 2", "look");
		Assert.Contains("Paperback Writer" + NL + "+150", writer);
		Assert.Equal(1, PlayerPrefs.GetInt("Achievement_PaperbackWriter"));
		// Every output is checked at once for any mention of an exception.
		Assert.DoesNotContain("exception", loaded + popup + again + writer);
	}

	[Fact]
	public void ACraftingResultUnlocksItsAchievement()
	{
		Save(TechnologyEra.Rustic);
		Restart();
		string crafted = Do("click ContinueRollingSaveButton", "wait 1", "click CraftingButton", "wait 1",
			"click MaterialSelectionColumnGrid4/RecipeButton(Clone)", "click ConstructButton", "wait 1",
			"click z_MaterialsShopButton", "drag ShopMaterialPrefab(Clone)#2 InventoryContainer",
			"click z_ToolsShopButton", "drag ShopToolPrefab(Clone)#2 ToolsContainer",
			"drag InventoryMaterialPrefab(Clone) CraftingSlotBackgroundContainer", "click HideShopButton",
			"click 1_InventoryToolPrefab(Clone)", "press AddButton", "release AddButton", "look");
		Assert.Contains("Oil", crafted);
		Assert.Contains("Black Gold" + NL + "+50", crafted);
		// The score is the +50 from Black Gold.
		Assert.Equal(50, ProgressionController.get.totalScore);

		// The separator spoils the oil, then the garbage each time again: the 30th garbage unlocks the trash achievement.
		for (int i = 1; i < 30; i++)
			crafted += Do("press AddButton", "release AddButton");
		Assert.DoesNotContain("Number 1", Do("look"));
		string trash = Do("press AddButton", "release AddButton", "look");
		Assert.Contains("You're Number 1!" + NL + "+50", trash);
		Assert.Equal(30, PlayerPrefs.GetInt("Undefined_Crafted"));
		// 50 from Black Gold plus 50 from the trash achievement gives 100.
		Assert.Equal(100, ProgressionController.get.totalScore);
		Assert.DoesNotContain("exception", crafted + trash);
	}

	[Fact]
	public void PanelInMenuCityAndCraftingListsEveryAchievementAndShowsOne()
	{
		Save(TechnologyEra.Primitive);
		// Black Gold is unlocked before Restart, so Panel can find its text in the detail view.
		AchievementsController.instance.UnlockAchievement(AchievementsEditor.instance.GetAchievement("Black Gold"));
		Restart();
		// The same checks run three times: in the menu, in the city and in the crafting scene.
		string all = Panel() + Do("click ContinueRollingSaveButton", "wait 1") + Panel()
			+ Do("click CraftingButton", "wait 1", "click RecipeButton(Clone)#3", "click ConstructButton", "wait 1") + Panel();
		Assert.Contains("scene: Crafting", all);
		Assert.DoesNotContain("exception", all);
	}

	string Panel()
	{
		string list = Do("click ShowAchievementsPanelButton", "look", "buttons");
		// The list holds a twelfth achievement button but no thirteenth.
		Assert.Contains("AchievementButton(Clone)#12", list);
		Assert.DoesNotContain("AchievementButton(Clone)#13", list);
		// With Black Gold unlocked, eleven locked sprites are shown.
		Assert.Equal(11, Shown("LockedAchievementSprite"));

		string detail = Do("click AchievementButton(Clone)#10", "look");
		Assert.Contains("Black Gold" + NL + "Get oil out of coal." + NL + "+50", detail);
		// The detail view hides every locked sprite.
		Assert.Equal(0, Shown("LockedAchievementSprite"));

		string back = Do("click AchievementsReturnButton", "look", "buttons");
		Assert.DoesNotContain("Get oil", back);
		Assert.Contains("AchievementButton(Clone)#12", back);
		// The combined output goes back to the caller, which scans it for exceptions.
		return list + detail + back + Do("click HideAchievementsPanelButton");
	}

	/// <summary>
	/// The music that look shows playing and heard.
	/// </summary>
	static string Music(string shown)
	{
		List<string> clips = new List<string>();
		// Substring(7) drops "music: " and Trim removes a trailing '\r', so two such lines join as
		// "craftingMusic craftingMusic2".
		foreach (string line in shown.Split('\n'))
			if (line.StartsWith("music: "))
				clips.Add(line.Substring(7).Trim());
		return string.Join(" ", clips);
	}

	[Fact]
	public void MusicFollowsTheSceneAndEffectsPlayOnTheirActions()
	{
		Assert.Equal("mainMenuAndEraSelectMusic", Music(Do("look")));
		string eras = Logged("click StartNewGameCheckButton", "wait 1", "look");
		Assert.Contains("Sound: buttonClick", eras);
		Assert.Equal("mainMenuAndEraSelectMusic", Music(eras));
		Assert.Equal("introMusic", Music(Do("click 1/EraSelectClickButton", "click LoadIntoNewEraButton", "wait 1", "look")));
		string city = "materialArchiveAndCityMusic materialArchiveAndCityMusic2";
		Assert.Equal(city, Music(Do("click ContinueButton", "wait 1", "click SkipButton", "wait 1", "look")));
		Assert.Equal(city, Music(Do("click CraftingButton", "wait 1", "look")));

		// Chips have no separation rule: the second use of the separator yields garbage.
		string crafting = Logged("click RecipeButton(Clone)#3", "click ConstructButton", "wait 1", "look",
			"click z_ToolsShopButton", "drag ShopToolPrefab(Clone)#1 ToolsContainer", "click ShopCloseButton", "click z_MaterialsShopButton",
			"drag ShopMaterialPrefab(Clone)#1 InventoryContainer", "click ShopCloseButton", "drag InventoryMaterialPrefab(Clone)#1 CraftingSlotBackgroundContainer",
			"click 1_InventoryToolPrefab(Clone)", "press AddButton", "release AddButton", "wait 2", "press AddButton", "release AddButton", "wait 2");
		Assert.Equal("craftingMusic craftingMusic2", Music(crafting));
		Assert.Contains("Sound: constructButtonClick", crafting);
		Assert.Contains("Sound: craftedGarbageSound", crafting);

		// Back in the menu, its music fades in again.
		string menu = Do("click ShowLeaveSceneForWorldPopupButton", "click LeaveSceneButton", "wait 1", "click GoToMenuButton", "wait 1", "look");
		Assert.Contains("scene: MainMenu", menu);
		Assert.Equal("mainMenuAndEraSelectMusic", Music(menu));
		Assert.DoesNotContain("exception", eras + city + crafting + menu);
	}
}

public class AnalyticsTests : LoggedPlay, IClassFixture<CompetitionServerRun>
{
	/// <summary>
	/// Taking the fixture makes xUnit create one CompetitionServerRun shared by this class's tests.
	/// </summary>
	public AnalyticsTests(CompetitionServerRun server) { }

	[Fact]
	public void NewGameCompletedEraAndGameAchievementAndSchoolScoreLogTheirEvents()
	{
		string log = Logged("click StartNewGameCheckButton", "wait 1");
		Assert.Contains("Analytics: newGameStarted {}", log);

		// The last era's city, one delivery from complete.
		Save(TechnologyEra.FarFuture, BaseMaterialType.NanoRobots_1);
		SaveController.instance.buildingHistory.Find(b => b.buildingType == BuildingType.PowerPlant).buildingRequirements[0].completedAmount = 1;
		// The change is saved before Restart so that the reloaded game sees it.
		SaveController.instance.Save();
		Restart();
		log += Logged("click ContinueRollingSaveButton", "wait 15", "drag TechnologyButton Hospital/Habitant", "wait 8", "look");
		int score = ProgressionController.get.totalScore;
		Assert.Contains("Analytics: achievementUnlocked {achievement=Time Traveller}", log);
		// The era event reports a score 500 below the total read after the run.
		Assert.Contains("Analytics: eraCompleted {era=FarFuture, score=" + (score - 500) + "}", log);
		Assert.Contains("Analytics: gameCompleted {numAchievementsUnlocked=1}", log);

		Restart();
		log += Logged("click GoToEraSelectionButton", "wait 1", "click ToggleSlidingButton", "wait 1", "click ShowScoreSubmissionPromptButton",
			"type inputField HILL", "click ContinueButtonOnScoreSubmissionButton", "wait 1", "click ContinueButtonOnScoreSubmissionButton", "wait 1");
		// Typing HILL ends in a submission for Hillside School, with the same total score.
		Assert.Contains("Analytics: submittedSchoolScore {school=Hillside School, score=" + score + "}", log);
		Assert.DoesNotContain("exception", log);
	}
}
