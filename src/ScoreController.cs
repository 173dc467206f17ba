using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Technology and era scores, kept in PlayerPrefs. A technology's score is its crafting cost, so
/// lower is better; an era's score is higher-is-better.
/// </summary>
public class ScoreController
{
	private static ScoreController instance = null;
	public static ScoreController get { get {
			if (instance == null) instance = new ScoreController ();
			return instance;
		} }

	/// <summary>
	/// Keeps the lowest cost crafted so far.
	/// </summary>
	public void SubmitScore (BaseMaterialType tech, int cost)
	{
		string key = "TechScore_" + tech.ToString ();
		if (!PlayerPrefs.HasKey (key) || cost < PlayerPrefs.GetInt (key)) {
			PlayerPrefs.SetInt (key, cost);
		}
	}

	/// <summary>
	/// Returns 0 while the technology was never crafted.
	/// </summary>
	public int GetScore (BaseMaterialType tech)
	{
		string key = "TechScore_" + tech.ToString ();
		if (PlayerPrefs.HasKey (key)) {
			return PlayerPrefs.GetInt (key);
		} else {
			return 0;
		}
	}

	/// <summary>
	/// NoStars while never crafted, otherwise the stars of the best score.
	/// </summary>
	public ScoreRating GetScoreRating (BaseMaterialType tech)
	{
		if (!PlayerPrefs.HasKey ("TechScore_" + tech.ToString ())) {
			return ScoreRating.NoStars;
		}
		return (ScoreRating)ConvertExpenseToNumStars (tech, GetScore (tech));
	}

	/// <summary>
	/// 3 stars up to topScoreThreshold, 2 up to mediumScoreThreshold, 1 above. With the defaults 50
	/// and 200, a cost of 120 gives 2.
	/// </summary>
	public int ConvertExpenseToNumStars (BaseMaterialType tech, int cost)
	{
		BaseTechnology bt = TechnologyController.instance.GetBaseTechnologyFromMaterialType (tech);
		if (cost <= bt.topScoreThreshold) {
			return 3;
		} else if (cost <= bt.mediumScoreThreshold) {
			return 2;
		} else {
			return 1;
		}
	}

	public bool AllTechsCrafted ()
	{
		foreach (BaseTechnology bt in TechnologyController.instance.baseTechnologies) {
			if (!PlayerPrefs.HasKey ("TechScore_" + bt.type.ToString ())) {
				return false;
			}
		}
		return true;
	}

	/*
	 * Technologies crafted in the current era, one record per craft
	 */

	public void RecordTechnologyCrafted (BaseMaterialType tech, int stars)
	{
		List<TechRecord> records = new List<TechRecord> (GetTechRecords ());
		records.Add (new TechRecord (tech, stars));
		PlayerPrefs.SetString ("TechRecords", JsonFx.Json.JsonWriter.Serialize (records.ToArray ()));
	}

	public TechRecord[] GetTechRecords ()
	{
		if (PlayerPrefs.HasKey ("TechRecords")) {
			return JsonFx.Json.JsonReader.Deserialize<TechRecord[]> (PlayerPrefs.GetString ("TechRecords"));
		} else {
			return new TechRecord[0];
		}
	}

	public void ClearTechRecords ()
	{
		PlayerPrefs.DeleteKey ("TechRecords");
	}

	public int GetTotalNumberOfCraftedTechs ()
	{
		return GetTechRecords ().Length;
	}

	public int GetTotalNumberOfStars ()
	{
		int stars = 0;
		foreach (TechRecord record in GetTechRecords ()) {
			stars += record.starCount;
		}
		return stars;
	}

	/*
	 * Era scores
	 */

	/// <summary>
	/// The current era's scoreReward scaled by the average sustainability, plus the funds left, 100
	/// per star and 10 per crafted technology. Example: a reward of 1000 at 80 % with 500 funds, 7
	/// stars and 3 technologies gives 800 + 500 + 700 + 30 = 2030.
	/// </summary>
	public int CalculateEraScore (int funds, int numCraftedTechs, int averageSustainability, int numStars)
	{
		EraInfo info = EraController.get.GetEraInfo (SaveController.instance.GetCurrentEra ());
		int reward = (info != null) ? info.scoreReward : 0;
		return Mathf.RoundToInt (reward * averageSustainability / 100f) + funds + numStars * 100 + numCraftedTechs * 10;
	}

	public void RecordEraScore (int score, TechnologyEra era)
	{
		List<int> scores = new List<int> (GetScoresForEra (era));
		scores.Add (score);
		PlayerPrefs.SetString ("EraScores_" + era.ToString (), JsonFx.Json.JsonWriter.Serialize (scores.ToArray ()));
	}

	/// <summary>
	/// Best first; empty, never null, when the era has no score yet.
	/// </summary>
	public int[] GetScoresForEra (TechnologyEra era)
	{
		string key = "EraScores_" + era.ToString ();
		if (!PlayerPrefs.HasKey (key)) {
			return new int[0];
		}
		List<int> scores = new List<int> (JsonFx.Json.JsonReader.Deserialize<int[]> (PlayerPrefs.GetString (key)));
		scores.Sort ((a, b) => b.CompareTo (a));
		return scores.ToArray ();
	}
}
