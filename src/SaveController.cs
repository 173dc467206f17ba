using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent save of the running era (its buildings, the crafted technologies not yet handed out
/// and the camera position) plus the school competition data. Everything lives in PlayerPrefs:
/// scalars are written when set, the lists and camX when Save is called.
/// </summary>
public class SaveController : Serializer
{
	private static SaveController _instance;
	public static SaveController instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(SaveController)) as SaveController;
				if (_instance == null) {
					_instance = new GameObject ("SaveController").AddComponent<SaveController> ();
					_instance.Init ();
				}
			}
			return _instance;
		}
	}

	public List<Building_Backend> buildingHistory = new List<Building_Backend> ();
	public List<BaseTechnology> craftedTechnologies = new List<BaseTechnology> ();
	public System.Action loadedBuildings;
	public System.Action updatedCraftedTechnologies;
	public float camX = 0f;

	/// <summary>
	/// Undefined while no era save is running.
	/// </summary>
	public TechnologyEra currentEra {
		get {
			if (PlayerPrefs.HasKey ("CurrentEra")) {
				return (TechnologyEra)PlayerPrefs.GetInt ("CurrentEra");
			} else {
				return TechnologyEra.Undefined;
			}
		}
		set {
			PlayerPrefs.SetInt ("CurrentEra", (int)value);
		}
	}

	public bool autoShowedLanguageSelection {
		get { return PlayerPrefs.GetInt ("AutoShowedLanguageSelection") == 1; }
		set { PlayerPrefs.SetInt ("AutoShowedLanguageSelection", value ? 1 : 0); }
	}

	public bool competitionCheckComplete = false;
	public bool competitionActive = false;
	public SchoolCompetitionState competitionState = SchoolCompetitionState.NotStarted;
	public string competitionTimeString = string.Empty;

	public bool hasSchoolId {
		get { return !string.IsNullOrEmpty (schoolId); }
	}

	public string schoolId {
		get { return PlayerPrefs.GetString ("SchoolId"); }
		set { PlayerPrefs.SetString ("SchoolId", value); }
	}

	public string generalHighscoreUrl {
		get { return PlayerPrefs.GetString ("GeneralHighscoreUrl"); }
		set { PlayerPrefs.SetString ("GeneralHighscoreUrl", value); }
	}

	public string schoolHighscoreUrl {
		get { return PlayerPrefs.GetString ("SchoolHighscoreUrl"); }
		set { PlayerPrefs.SetString ("SchoolHighscoreUrl", value); }
	}

	private void Init ()
	{
		DontDestroyOnLoad (gameObject);
		Load ();
		ServerCommunication.instance.CheckCompetition ();
	}

	public void Touch ()
	{

	}

	public override void Save ()
	{
		PlayerPrefs.SetString ("BuildingHistory", SerializeObjectList<Building_Backend> (buildingHistory));
		PlayerPrefs.SetString ("CraftedTechnologies", SerializeObjectList<BaseTechnology> (craftedTechnologies));
		PlayerPrefs.SetFloat ("CamX", camX);
	}

	/// <summary>
	/// Missing keys, e.g. after PlayerPrefs.DeleteAll, give empty lists and camX 0.
	/// </summary>
	public override void Load ()
	{
		buildingHistory = new List<Building_Backend> ();
		if (PlayerPrefs.HasKey ("BuildingHistory")) {
			buildingHistory = DeSerializeObjectList<Building_Backend> (PlayerPrefs.GetString ("BuildingHistory"));
		}

		craftedTechnologies = new List<BaseTechnology> ();
		if (PlayerPrefs.HasKey ("CraftedTechnologies")) {
			craftedTechnologies = DeSerializeObjectList<BaseTechnology> (PlayerPrefs.GetString ("CraftedTechnologies"));
		}

		camX = PlayerPrefs.GetFloat ("CamX");
	}

	/// <summary>
	/// True only while no era save was ever set up, or after ClearRollingSave; clearing a finished
	/// era keeps it false.
	/// </summary>
	public bool IsNewGame ()
	{
		return !PlayerPrefs.HasKey ("SaveStarted");
	}

	public bool SaveIsRunningForAnyEra ()
	{
		return currentEra != TechnologyEra.Undefined;
	}

	public bool SaveIsRunningForEra (TechnologyEra era)
	{
		return SaveIsRunningForAnyEra () && currentEra == era;
	}

	public TechnologyEra GetCurrentEra ()
	{
		return currentEra;
	}

	/// <summary>
	/// Starts a fresh save for the era: one building per building need of that era, with rolled
	/// requirements and the era's starting sustainability, the era's starting funds, no crafted
	/// technologies or tech records, and the camera back at 0.
	/// </summary>
	public void SetupSaveForEra (TechnologyEra era)
	{
		EraInfo info = EraController.get.GetEraInfo (era);
		currentEra = era;
		PlayerPrefs.SetInt ("SaveStarted", 1);

		buildingHistory = new List<Building_Backend> ();
		foreach (BuildingNeedData bnd in NeedsController.get.buildingNeedsData) {
			if (bnd.era == era) {
				Building_Backend building = new Building_Backend (bnd.buildingType, era);
				building.happiness = Globals.buildingStartingHappiness;
				building.sustainability = info.startingSustainability;
				building.buildingRequirements = NeedsController.get.GetRandomBuildingRequirements (bnd.buildingType, era);
				buildingHistory.Add (building);
			}
		}

		craftedTechnologies = new List<BaseTechnology> ();
		camX = 0f;
		ScoreController.get.ClearTechRecords ();
		ProgressionController.get.SetFunds (info.startingFunds);
		Save ();
	}

	public void ClearCurrentEra ()
	{
		currentEra = TechnologyEra.Undefined;
		buildingHistory = new List<Building_Backend> ();
		craftedTechnologies = new List<BaseTechnology> ();
		camX = 0f;
		Save ();
	}

	public void ClearRollingSave ()
	{
		ClearCurrentEra ();
		PlayerPrefs.DeleteKey ("SaveStarted");
	}

	public void AddBaseTechnology (BaseTechnology bt)
	{
		craftedTechnologies.Add (bt);
		Save ();
		if (updatedCraftedTechnologies != null) {
			updatedCraftedTechnologies ();
		}
	}

	/// <summary>
	/// Removes that very object, or else the first one of the same type.
	/// </summary>
	public void RemoveBaseTechnology (BaseTechnology bt)
	{
		if (!craftedTechnologies.Remove (bt)) {
			craftedTechnologies.Remove (craftedTechnologies.Find (b => b.type == bt.type));
		}
		Save ();
		if (updatedCraftedTechnologies != null) {
			updatedCraftedTechnologies ();
		}
	}
}
