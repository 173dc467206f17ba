/*
 * Spawns and tracks the city's buildings, keeps a cached average of their sustainability, and runs
 * the end-of-era sequence once every building is fully upgraded. SetupController clears the list,
 * hooks SetupBuildingsInScene onto SaveController's loadedBuildings delegate, then LoadBuildings
 * fires that delegate, so each saved Building_Backend is rebuilt through AddBuildingToScene. Every
 * placed building's updatedBuildingEvent is wired to SaveBuildings, so any change rewrites the
 * save. CheckForEraChange starts the ShowEndEraPopup coroutine, which scores the era and pages the
 * crafted techs six per page.
 */
using UnityEngine;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BuildingController : ObjectController {
	public GameObject buildingPrefab;

	public GameObject eraPopupObject;

	public GameObject eraGridObject;

	public GameObject eraUnlockedTechPrefab;

	public GameObject endGamePopupObject;

	public GameObject endEraPopupObject;
	
	public UIGrid endEraCraftingTechsGrid;
	
	public GameObject endEraCraftedTechPrefab;
	
	/// <summary>
	/// Table of building definitions keyed by type and era. Lookups return the entry itself, so
	/// writing to a looked-up entry changes the shared table.
	/// </summary>
	public List<Building_Data> buildingsData;

	public GameObject buildingParticles;

	protected List<Building> _buildingsInScene = new List<Building>();

	/// <summary>
	/// Placement slots. A building takes the first slot in list order that accepts its type, and
	/// that slot is then marked used, so each slot holds one building.
	/// </summary>
	[SerializeField] protected List<BuildingType_Container> buildingContainers = new List<BuildingType_Container>();

	/// <summary>
	/// Cached result of averageSustainability, returned unchanged until some building flags a
	/// sustainability change.
	/// </summary>
	private int lastAverageSustainabilityValue = 0;

	/// <summary>
	/// Index of the last page of crafted-tech widgets, not a page count; currentCraftedTechSet is
	/// the page on show.
	/// </summary>
	private int numCraftedTechSets = 0;
	private int currentCraftedTechSet = 0;
	private List<GameObject> craftedTechWidgets = new List<GameObject>();
	private List<GameObject> allCraftedTechWidgets = new List<GameObject>();

	public GameObject craftedTechArrowLeft;
	public GameObject craftedTechArrowRight;

	public GameObject blockPanel;

	public List<Building> buildingsInScene {
		get {
			return _buildingsInScene; 
		} set {
			_buildingsInScene = value; 
		}
	}

	/// <summary>
	/// Reads and writes the saved history held by SaveController, not a local copy.
	/// </summary>
	protected List<Building_Backend> buildingBackend {
		get {
			return SaveController.instance.buildingHistory;
		} set { 
			SaveController.instance.buildingHistory = value;
		}
	}

	/// <summary>
	/// Recomputes only when a building has sustainabilityChanged set, and clears every flag while
	/// summing. Example: 40, 55 and 70 give 165/3 = 55. Mathf.RoundToInt sends a .5 result to the
	/// even integer, so 50 and 51 give 50. With no buildings the starting value from Globals is
	/// returned.
	/// </summary>
	public int averageSustainability {
		get {
			if (buildingsInScene.Count > 0) {
				bool shouldCalcNewAverage = false;
				foreach(Building b in buildingsInScene) {
					if (b.sustainabilityChanged) {
						shouldCalcNewAverage = true;
						break;
					}
				}
				if (shouldCalcNewAverage) {
					float f = 0;
					foreach(Building b in buildingsInScene) {
						f += b.buildingHistory.sustainability;
						b.sustainabilityChanged = false;
					}
					lastAverageSustainabilityValue = Mathf.RoundToInt(f/(float)buildingsInScene.Count);
				}
				return lastAverageSustainabilityValue;
			} else {
				return Globals.buildingStartingSustainability;
			}
		}

	}

	/// <summary>
	/// Subscribing must come before LoadBuildings, which invokes the delegate directly.
	/// </summary>
	public void SetupController() {
		buildingsInScene = new List<Building>();
		SubscribeToEvents();
		LoadBuildings();
	}

	public void SubscribeToEvents() {
		SaveController.instance.loadedBuildings += SetupBuildingsInScene;
	}

	/// <summary>
	/// Detaches the load handler and every building's save hook.
	/// </summary>
	public void UnSubscribeToEvents() {
		SaveController.instance.loadedBuildings -= SetupBuildingsInScene;
		UnSubscribeToBuildings();
	}

	public void UnSubscribeToBuildings() {
		for (int i = 0; i < buildingsInScene.Count;i++) {
			buildingsInScene[i].updatedBuildingEvent -= SaveBuildings;
		}
	}



	/// <summary>
	/// Handler for loadedBuildings: rebuilds the scene from saved history, then saves once.
	/// </summary>
	protected void SetupBuildingsInScene() {
		if (buildingBackend != null && buildingBackend.Count >= 1) {
			Debug.Log("setting up buildings in scene, from save file");
			SetupFromSaveFile(buildingBackend);
		} else {
			Debug.LogError ("THIS SHOULDN'T HAPPEN ANYMORE, DATA IS GENERATED FOR EACH ERA");
		}
		SaveBuildings();
	}

	/// <summary>
	/// Each saved entry gets a slot by its type without particles, then restores its own state from
	/// that entry.
	/// </summary>
	protected void SetupFromSaveFile(List<Building_Backend> savestate) {
		for(int i = 0; i < savestate.Count;i++) {
			Building building =  AddBuildingToScene(savestate[i].buildingType, false);
			building.SetupBuildingFromSaveState(savestate[i]);
		}
	}

	/// <summary>
	/// Finds a free slot whose CanPlace accepts the type and places the building at the slot's
	/// position. Returns null when no slot is free.
	/// </summary>
	public Building AddBuildingToScene(BuildingType type, bool showParticles = false, bool newBuilding = false) {
		BuildingType_Container container = buildingContainers.Find((BuildingType_Container b) => {
			return b.CanPlace(type);
		});
		if (container != null) {
			container.didUseContainer = true;
			return AddBuildingToScene(type, container.transform.position, showParticles, newBuilding);
		}
		return null;
	}
	
	public Building AddBuildingToScene(BuildingType type, Vector2 position, bool showParticles = false, bool newBuilding = false) {
		// The y position is copied into z, so depth follows vertical position.
		GameObject buildingObject = (GameObject) GameObject.Instantiate(buildingPrefab, new Vector3(position.x, position.y, position.y), Quaternion.identity);
		ManageInstantiatedObject(buildingObject);
		Building building = buildingObject.GetComponent<Building>();

		Building_Data bd = GetBuildingDataFromTypeAndEra(type, City_GameController.instance.currentEra);
		// Requirements are randomized on each placement and written into the shared table entry.
		bd.buildingRequirements = NeedsController.get.GetRandomBuildingRequirements(type, City_GameController.instance.currentEra);

		Vector2 habitantOffset = new Vector2(bd.habitantOffset.x, bd.habitantOffset.y);
		building.habitant.SetupSpeechBubbleWidget(SpeechBubbleGUI.instance.AddSpeechBubbleWidgetWorld(position + habitantOffset));
		building.SetupBuilding(bd, showParticles, newBuilding);
		buildingsInScene.Add(building);
		// Any later update of this building triggers a full save.
		building.updatedBuildingEvent += SaveBuildings;
		return building;
	}

	/// <summary>
	/// Starts the coroutine by name, so the name string must match ShowEndEraPopup.
	/// </summary>
	public void CheckForEraChange() {
		bool allFullyUpgraded = true;
		foreach(Building b in buildingsInScene) {
			// An empty scene leaves allFullyUpgraded true, so the era unlocks with no buildings.
			if (!b.buildingHistory.isFullUpgraded) {
				allFullyUpgraded = false;
				break;
			}
		}
		if (allFullyUpgraded == true) {
			ProgressionController.get.UnlockEra(City_GameController.instance.currentEra); // stays the same field, cause we never moved forward...
			if (City_GameController.instance.currentEra == TechnologyEra.FarFuture) {
				AchievementsController.instance.UnlockedAllEras();
			}

			StartCoroutine("ShowEndEraPopup");
		}
	}

	/// <summary>
	/// The block panel stays up for two seconds and while an achievement popup or the achievements
	/// panel is visible, plus half a second if either was shown. Then it fills the popup labels,
	/// builds the tech pages, and records the era score.
	/// </summary>
	IEnumerator ShowEndEraPopup() {
		blockPanel.SetActive(true);
		yield return new WaitForSeconds(2);
		bool wasShowingAchievement = false;
		GameObject achievementPopupObject = GameObject.Find("AchievementUnlocked");
		if (achievementPopupObject != null) {
			while(achievementPopupObject.activeSelf == true) {
				wasShowingAchievement = true;
				yield return 0;
			}
		}
		CityGUI gui = GameObject.Find("CityGUI").GetComponent<CityGUI>();
		if (gui != null) {
			while(gui.achievementsPanelObject.activeSelf == true) {
				wasShowingAchievement = true;
				yield return 0;
			}
		}
		if (wasShowingAchievement) {
			yield return new WaitForSeconds(0.5f);
		}
		blockPanel.SetActive(false);
		endEraPopupObject.SetActive(true);
		endEraPopupObject.transform.FindChild("Background_Main/FundsValue").gameObject.GetComponent<UILabel>().text = ProgressionController.get.funds.ToString();
		endEraPopupObject.transform.FindChild("Background_Main/SustainabilityValue").gameObject.GetComponent<UILabel>().text = averageSustainability.ToString() + "%";
		TechRecord[] records = ScoreController.get.GetTechRecords();
		// Widgets from an earlier popup are destroyed.
		for(int i = craftedTechWidgets.Count-1; i >= 0; i--) {
			NGUITools.Destroy(craftedTechWidgets[i]);
		}
		craftedTechWidgets = new List<GameObject>();
		allCraftedTechWidgets = new List<GameObject>();
		// Widgets are named "page_index". Thirteen techs give 0_0 to 0_5, 1_0 to 1_5 and 2_0,
		// leaving numCraftedTechSets at 2. Twelve techs end with count 0 and the value 2, which
		// the step below lowers to 1.
		int count = 0;
		numCraftedTechSets = 0;
		foreach(TechRecord tech in records) {
			GameObject go = NGUITools.AddChild(endEraCraftingTechsGrid.gameObject, endEraCraftedTechPrefab);
			craftedTechWidgets.Add(go);
			CraftedTechnologyWidget ctw = go.GetComponent<CraftedTechnologyWidget>();
			ctw.Setup(tech.materialType, tech.starCount);
			go.name = numCraftedTechSets.ToString() + "_" + count.ToString();
			allCraftedTechWidgets.Add(go);
			count++;
			if (count == 6) {
				numCraftedTechSets++;
				count = 0;
			}
		}
		// numCraftedTechSets is the last set's index; a full last set raised it one past that.
		if (count == 0 && numCraftedTechSets > 0) {
			numCraftedTechSets--;
		}
		endEraCraftingTechsGrid.Reposition();
		SetupCraftedTechList();

		endEraPopupObject.transform.FindChild("Background_Main/TechSoldValue").gameObject.GetComponent<UILabel>().text = ScoreController.get.GetTotalNumberOfCraftedTechs().ToString();
		// The score combines funds, total crafted techs, the average sustainability and total
		// stars. It is recorded for the era and added to the running total.
		int eraScore = ScoreController.get.CalculateEraScore(ProgressionController.get.funds, ScoreController.get.GetTotalNumberOfCraftedTechs(), averageSustainability, ScoreController.get.GetTotalNumberOfStars());
		ScoreController.get.RecordEraScore(eraScore, City_GameController.instance.currentEra);
		ProgressionController.get.ChangeTotalScore(eraScore);
		AnalyticsController.instance.LogEraCompleted(City_GameController.instance.currentEra, eraScore);
		if (City_GameController.instance.currentEra == TechnologyEra.FarFuture) {
			int numAchievementsUnlocked = AchievementsController.instance.NumAchievementsUnlocked();
			AnalyticsController.instance.LogGameCompleted(numAchievementsUnlocked);
		}
		endEraPopupObject.transform.FindChild("Background_Main/ScoreValue").gameObject.GetComponent<UILabel>().text = eraScore.ToString();
		// Up to three top scores are shown. With two scores, slots 1 and 2 are filled and slot 3
		// is hidden. With none, the whole panel is hidden.
		int[] scores = ScoreController.get.GetScoresForEra(City_GameController.instance.currentEra);
		bool hasScores = (scores.Length > 0);
		if (hasScores) {
			endEraPopupObject.transform.FindChild("Background_Top3").gameObject.SetActive(true);
			for(int i = 0; i < 3;i++) {
				if (i < scores.Length) {
					endEraPopupObject.transform.FindChild("Background_Top3/" + (i+1).ToString() + "Label").gameObject.SetActive(true);
					endEraPopupObject.transform.FindChild("Background_Top3/" + (i+1).ToString() + "Value").gameObject.SetActive(true);
					endEraPopupObject.transform.FindChild("Background_Top3/" + (i+1).ToString() + "Value").gameObject.GetComponent<UILabel>().text = scores[i].ToString();
				} else {
					endEraPopupObject.transform.FindChild("Background_Top3/" + (i+1).ToString() + "Label").gameObject.SetActive(false);
					endEraPopupObject.transform.FindChild("Background_Top3/" + (i+1).ToString() + "Value").gameObject.SetActive(false);
				}
			}
		} else {
			endEraPopupObject.transform.FindChild("Background_Top3").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows only widgets whose name starts with the current page and an underscore. The underscore
	/// keeps page 1 from matching names on page 11, such as "11_0".
	/// </summary>
	private void SetupCraftedTechList() {
		foreach(GameObject go in allCraftedTechWidgets) {
			if (go.name.StartsWith(currentCraftedTechSet.ToString() + "_")) {
				go.SetActive(true);
			} else {
				go.SetActive(false);
			}
		}
		SetupCraftedTechArrows();
		eraGridObject.GetComponent<UIGrid>().Reposition();
		endEraCraftingTechsGrid.Reposition();
		endEraCraftingTechsGrid.repositionNow = true;
	}

	public void ShiftCraftedTechsLeft() {
		// The lower bound of 0 keeps the first page in place when shifting left.
		currentCraftedTechSet = Mathf.Clamp(currentCraftedTechSet-1, 0, numCraftedTechSets+1);
		SetupCraftedTechList();
	}

	public void ShiftCraftedTechsRight() {
		currentCraftedTechSet = Mathf.Clamp(currentCraftedTechSet+1, 0, numCraftedTechSets+1);
		SetupCraftedTechList();
	}

	/// <summary>
	/// The left arrow shows from page 1 on, and the right arrow shows before the last page. With a
	/// single page (index 0), both are hidden.
	/// </summary>
	private void SetupCraftedTechArrows() {
		craftedTechArrowLeft.SetActive(currentCraftedTechSet > 0);
		craftedTechArrowRight.SetActive(numCraftedTechSets > 0 && currentCraftedTechSet < numCraftedTechSets);
	}

	/// <summary>
	/// Reloads the current era's data for the building's type, with freshly randomized
	/// requirements, and shows particles.
	/// </summary>
	void UpgradeBuilding(Building building ) {
		Building_Data bd = GetBuildingDataFromTypeAndEra(building.buildingData.buildingType, City_GameController.instance.currentEra);
		bd.buildingRequirements = NeedsController.get.GetRandomBuildingRequirements(building.buildingData.buildingType, City_GameController.instance.currentEra);
		building.SetupBuilding(bd, true);
	}

	/// <summary>
	/// The effect object is destroyed four seconds later by KillMe.
	/// </summary>
	public void SpawnBuildingParticles(Vector3 pos) {
		GameObject go = Instantiate(buildingParticles, pos, Quaternion.identity) as GameObject;
		Sounds.get.PlayNewOrUpgradedBuildingSound();
		StartCoroutine(this.KillMe(go, 4.0f));
	}

	private IEnumerator KillMe(GameObject o, float time) {
		yield return new WaitForSeconds(time);
		Destroy(o);
	}

	/// <summary>
	/// Linear search that returns the first entry matching both type and era, or null.
	/// </summary>
	public Building_Data GetBuildingDataFromTypeAndEra(BuildingType type, TechnologyEra era) {
		foreach(Building_Data bd in buildingsData) {
			if (bd.buildingType == type && bd.era == era) {
				return bd;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first placed building of that type, or null.
	/// </summary>
	public Building GetBuildingFromType(BuildingType type) {
		return buildingsInScene.Find((Building b) => {
			return b.buildingData.buildingType == type;
		});
	}

	public void SaveBuildings() {
		SaveController.instance.Save();
	}

	/// <summary>
	/// Runs every handler subscribed to loadedBuildings synchronously.
	/// </summary>
	public void LoadBuildings() {
		SaveController.instance.loadedBuildings(); // not really load...
	}

	/// <summary>
	/// Splits each entry's requirementCount into random chunks of 1 up to the amount still
	/// remaining, so the total lands exactly on requirementCount. A tech drawn twice is merged into
	/// one requirement. Example: with a count of 5, drawing 3 for tech A and then 2 for A yields a
	/// single requirement of A:5. A count of 0 or less leaves an empty list.
	/// </summary>
	private void SetupRequirementsBasedOnNeedsController()
	{
		foreach(Building_Data bd in buildingsData)
		{
			BuildingNeedData data = NeedsController.get.GetBuildingNeedData(bd.buildingType, bd.era);
			List<Building_Requirement> requirements = new List<Building_Requirement>();
			List<BaseTechnologyCategory> possibleTechnologies = new List<BaseTechnologyCategory>(data.possibleTechnologies);
			int requirementSum = 0;
			while(requirementSum < data.requirementCount)
			{
				int amount = UnityEngine.Random.Range(1, (data.requirementCount - requirementSum + 1));
				BaseTechnologyCategory tech = possibleTechnologies[UnityEngine.Random.Range(0, possibleTechnologies.Count)];
				requirementSum += amount;

				List<BaseTechnologyCategory> technologies = new List<BaseTechnologyCategory>();
				for(int i = 0; i < requirements.Count; i++)
				{
					technologies.Add(requirements[i].requiredTechnology);
				}

				if(technologies.Contains(tech))
				{
					for(int i = 0; i < requirements.Count; i++)
					{
						if(requirements[i].requiredTechnology == tech)
						{
							requirements[i].requiredAmount += amount;
						}
					}
				}
				else
				{
					requirements.Add(new Building_Requirement(tech, amount, 0));
				}
			}
			bd.buildingRequirements = requirements;
		}
	}

	/// <summary>
	/// Joins the items with ", " and logs them after the header.
	/// </summary>
	void PrintTechList(List<BaseTechnologyCategory> techList, string header = "") {
		string techs = string.Empty;
		int count = 0;
		foreach(BaseTechnologyCategory item in techList) 
		{
			techs += item;
			count++;
			if (count < techList.Count)
				techs += ", ";
		}

		Debug.Log(header + techs );
	}

	/// <summary>
	/// Same as above, but lists each requirement's requiredTechnology.
	/// </summary>
	void PrintTechList(List<Building_Requirement> techList, string header = "") {
		string techs = string.Empty;
		int count = 0;
		foreach(Building_Requirement item in techList) 
		{
			techs += item.requiredTechnology;
			count++;
			if (count < techList.Count)
				techs += ", ";
		}
		Debug.Log(header + techs );
	}
}


/// <summary>
/// One building definition for a given type and era, holding its sprites, habitant placement and
/// requirements.
/// </summary>
[System.Serializable]
public class Building_Data {
	public string name;	
	public BuildingType buildingType;
	public TechnologyEra era = TechnologyEra.Primitive;
	public Sprite defaultBuildingSprite;
	public Sprite wornDownBuildingSprite;
	public Sprite prettyBuildingSprite;
	public HouseFrontDirection direction;
	public Sprite habitantSprite;
	public Vector2 habitantOffset;
	public List<Building_Requirement> buildingRequirements = new List<Building_Requirement>();

	public Building_Data() {
	}

	/// <summary>
	/// Copies the fields and creates a new requirements list. That list still refers to the same
	/// Building_Requirement objects, so progress written through one copy shows in the other.
	/// </summary>
	public Building_Data(Building_Data bd)
	{
		name = bd.name;
		buildingType = bd.buildingType;
		era = bd.era;
		defaultBuildingSprite = bd.defaultBuildingSprite;
		wornDownBuildingSprite = bd.wornDownBuildingSprite;
		prettyBuildingSprite = bd.prettyBuildingSprite;
		direction = bd.direction;
		habitantSprite = bd.habitantSprite;
		habitantOffset = bd.habitantOffset;
		buildingRequirements = new List<Building_Requirement>(bd.buildingRequirements);
	}
}

/// <summary>
/// One tech a building needs, with the amount required and the amount delivered so far.
/// </summary>
[System.Serializable]
public class Building_Requirement {

	public BaseTechnologyCategory requiredTechnology;
	public int requiredAmount;

	[HideInInspector]
	public int completedAmount;

	public Building_Requirement() {
	}
	
	public Building_Requirement(BaseTechnologyCategory requiredTechnology, int requiredAmount, int completedAmount) {
		this.requiredTechnology = requiredTechnology;
		this.requiredAmount = requiredAmount;
		this.completedAmount = completedAmount;
	}

	/// <summary>
	/// True once delivered reaches required. A required amount of 0 counts as maxed from the start.
	/// </summary>
	public bool isMaxedOut {
		get {
			return completedAmount >= requiredAmount;
		}
	}
}
