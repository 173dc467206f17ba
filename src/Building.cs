using UnityEngine;
using System;

/// <summary>
/// A building of the city and its resident. buildingHistory is the building's entry in the save's
/// building history, so what the building gains here is saved with it.
/// </summary>
public class Building : MonoBehaviour
{
	public Action updatedBuildingEvent;

	public GameObject goodSustainabilityGrantedParticle;
	public GameObject badSustainabilityGrantedParticle;
	public GameObject moneyParticles;
	/// <summary>
	/// Height above the habitant at which the sustainability particle spawns.
	/// </summary>
	public float citizenParticlesOffset = 1f;

	[SerializeField] protected Habitant _habitant;
	public Habitant habitant { get { return InChildren(ref _habitant); } }

	/// <summary>
	/// Optional; shows the low, medium and high sustainability looks of the building.
	/// </summary>
	[SerializeField] protected SustainabilityAdjuster _sustainabilityAdjuster;
	protected SustainabilityAdjuster sustainabilityAdjuster { get { return InChildren(ref _sustainabilityAdjuster); } }

	/// <summary>
	/// Optional; shows delivered against required technologies.
	/// </summary>
	[SerializeField] protected ProgressBarWidget _progressBar;
	protected ProgressBarWidget progressBar { get { return InChildren(ref _progressBar); } }

	/// <summary>
	/// The field, looked up among the building's children on first use.
	/// </summary>
	private T InChildren<T>(ref T field) where T : Component
	{
		if(field == null)
		{
			field = GetComponentInChildren<T>();
		}
		return field;
	}

	public Building_Data buildingData { get; set; }

	public Building_Backend buildingHistory { get; set; }

	/// <summary>
	/// Set whenever the building's sustainability may have moved; BuildingController clears it when
	/// it recomputes the city's average.
	/// </summary>
	public bool sustainabilityChanged { get; set; }

	/// <summary>
	/// The bar is drawn on the first frame, after SetupBuildingFromSaveState may have replaced the
	/// history, because ProgressBarWidget redraws only when the completed amount changes.
	/// </summary>
	void Start()
	{
		UpdateProgressBar();
	}

	/// <summary>
	/// A new building, or one set up for the first time, gets a fresh history with the starting
	/// values; an existing one keeps its values and takes the data's requirements, which restarts
	/// its progress.
	/// </summary>
	public void SetupBuilding(Building_Data bd, bool showParticles, bool newBuilding = false)
	{
		buildingData = bd;
		gameObject.name = bd.buildingType.ToString();

		if(buildingHistory == null || newBuilding)
		{
			buildingHistory = new Building_Backend(bd.buildingType, bd.era);
			buildingHistory.SetupBuildingDefaultStartingValues();
		}
		buildingHistory.UpdateBuildingData(bd);
		sustainabilityChanged = true;

		SetupSprites(bd);
		habitant.SetupHabitant(bd, this);

		if(showParticles)
		{
			City_GameController.instance.buildingController.SpawnBuildingParticles(transform.position);
		}
	}

	/// <summary>
	/// Runs after SetupBuilding. The saved entry becomes the history, so the save list and the
	/// building share it. A saved entry without requirements, as a fresh era's save may hold, takes
	/// the requirements just rolled for the building.
	/// </summary>
	public void SetupBuildingFromSaveState(Building_Backend saved)
	{
		if(buildingHistory != null && (saved.buildingRequirements == null || saved.buildingRequirements.Count == 0))
		{
			saved.buildingRequirements = buildingHistory.buildingRequirements;
		}
		buildingHistory = saved;
		sustainabilityChanged = true;

		if(saved.showParticles)
		{
			saved.showParticles = false;
			City_GameController.instance.buildingController.SpawnBuildingParticles(transform.position);
		}

		habitant.StartLoopAt(saved.habitantState, saved.habitantDesire);
	}

	/// <summary>
	/// Counts one delivered technology towards the matching requirement; a requirement already met
	/// stays at its amount. The update is saved before the era's end is checked.
	/// </summary>
	public void AddBaseTechnologyToBuilding(BaseTechnology bt)
	{
		bool wasFullUpgraded = buildingHistory.isFullUpgraded;

		buildingHistory.UpdateModifiers(bt);
		Building_Requirement requirement = buildingHistory.GetBuildingRequirementFromTechnology(bt.baseType);
		if(requirement != null && !requirement.isMaxedOut)
		{
			requirement.completedAmount++;
		}
		sustainabilityChanged = true;

		UpdateProgressBar();

		if(updatedBuildingEvent != null)
		{
			updatedBuildingEvent();
		}

		if(!wasFullUpgraded && buildingHistory.isFullUpgraded)
		{
			BuildingController buildingController = City_GameController.instance.buildingController;
			buildingController.SpawnBuildingParticles(transform.position);
			buildingController.CheckForEraChange();
		}
	}

	/// <summary>
	/// Worn down, default and pretty sprites go to the low, medium and high sustainability
	/// renderers.
	/// </summary>
	private void SetupSprites(Building_Data bd)
	{
		if(sustainabilityAdjuster == null)
		{
			return;
		}
		if(sustainabilityAdjuster.lowSustainabilityRenderer != null)
		{
			sustainabilityAdjuster.lowSustainabilityRenderer.sprite = bd.wornDownBuildingSprite;
		}
		if(sustainabilityAdjuster.mediumSustainabilityRenderer != null)
		{
			sustainabilityAdjuster.mediumSustainabilityRenderer.sprite = bd.defaultBuildingSprite;
		}
		if(sustainabilityAdjuster.highSustainabilityRenderer != null)
		{
			sustainabilityAdjuster.highSustainabilityRenderer.sprite = bd.prettyBuildingSprite;
		}
	}

	private void UpdateProgressBar()
	{
		if(progressBar != null && buildingHistory != null)
		{
			progressBar.SetProgress(buildingData.name, buildingHistory.getTotalBuildCompleted, buildingHistory.getTotalBuildRequirements);
		}
	}
}
