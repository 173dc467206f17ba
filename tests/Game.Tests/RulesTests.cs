/*
 * Calls the game's score, save, building slot and string classes directly, with each test starting
 * on the empty PlayerPrefs folder that Play sets up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, checked on the game's own classes inside a running player.
/// </summary>
public class RulesTests : Play
{
	[Fact]
	public void StarsFollowTheThresholdsAndTheBestScoreIsTheLowestCost()
	{
		ScoreController scores = ScoreController.get;
		// Brick_1: three stars up to 120, two up to 160, one above.
		Assert.Equal(new[] { 3, 2, 2, 1 }, new[] { 120, 121, 160, 161 }.Select(c => scores.ConvertExpenseToNumStars(BaseMaterialType.Brick_1, c)));

		Assert.Equal(ScoreRating.NoStars, scores.GetScoreRating(BaseMaterialType.Brick_1));
		scores.SubmitScore(BaseMaterialType.Brick_1, 150);
		scores.SubmitScore(BaseMaterialType.Brick_1, 200);
		Assert.Equal(150, scores.GetScore(BaseMaterialType.Brick_1));
		// The best score is the lowest cost submitted, so 150 stays after 200 is submitted. Since
		// 150 lies between 121 and 160, it gives two stars.
		Assert.Equal((ScoreRating)2, scores.GetScoreRating(BaseMaterialType.Brick_1));

		Assert.Empty(scores.GetScoresForEra(TechnologyEra.Medieval));
		scores.RecordEraScore(10, TechnologyEra.Medieval);
		scores.RecordEraScore(30, TechnologyEra.Medieval);
		// Era scores come back highest first: 30 comes before 10 even though it was recorded after
		// it.
		Assert.Equal(new[] { 30, 10 }, scores.GetScoresForEra(TechnologyEra.Medieval));
	}

	[Fact]
	public void AGameIsNewUntilAnEraStartsAndStaysOldAfterTheEraEnds()
	{
		SaveController save = SaveController.instance;
		Assert.True(save.IsNewGame());
		Assert.False(save.SaveIsRunningForAnyEra());

		save.SetupSaveForEra(TechnologyEra.Primitive);
		// SetupSaveForEra starts a run for the given era only and fills buildingHistory.
		Assert.True(save.SaveIsRunningForEra(TechnologyEra.Primitive));
		Assert.False(save.SaveIsRunningForEra(TechnologyEra.Medieval));
		Assert.NotEmpty(save.buildingHistory);

		save.ClearCurrentEra();
		Assert.False(save.SaveIsRunningForAnyEra());
		// Clearing the era ends the run, but the game stays old; only ClearRollingSave makes it
		// new again.
		Assert.False(save.IsNewGame());

		save.ClearRollingSave();
		Assert.True(save.IsNewGame());
	}

	[Fact]
	public void HousesShareTheirSlotsAndEverySlotTakesOneBuilding()
	{
		BuildingType_Container house = new GameObject("slot").AddComponent<BuildingType_Container>();
		house.type = BuildingType.House1;
		Assert.True(house.CanPlace(BuildingType.House2));
		Assert.False(house.CanPlace(BuildingType.Market));

		BuildingType_Container market = new GameObject("slot").AddComponent<BuildingType_Container>();
		market.type = BuildingType.Market;
		// A house slot accepts another house type, and a market slot takes only a market. Once
		// didUseContainer is set, the market slot refuses even that.
		Assert.False(market.CanPlace(BuildingType.House1));
		market.didUseContainer = true;
		Assert.False(market.CanPlace(BuildingType.Market));
	}

	[Fact]
	public void AMissingStringThrows()
	{
		Assert.Equal("Continue", Local.STR["Continue"]);
		// A missing string has no fallback: the indexer throws.
		Assert.Throws<KeyNotFoundException>(() => Local.STR["NoSuchKey"]);
	}
}
