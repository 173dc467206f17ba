/*
 * Maps a building type and era to its configured need data and turns that data into a randomized
 * requirement list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BuildingNeedData
{
	public string name = string.Empty;
	public BuildingType buildingType;
	public TechnologyEra era = TechnologyEra.Primitive;
	public int requirementCount = 0;
	public BaseTechnologyCategory[] possibleTechnologies = new BaseTechnologyCategory[0];
}

public class NeedsController : MonoBehaviour
{
	private static NeedsController instance = null;
	public static NeedsController get { get {
			if (instance == null) instance = Resources.Load ("Stimulate/EditMode/NeedsController", typeof(NeedsController)) as NeedsController;
			return instance;
		} }

	public BuildingNeedData[] buildingNeedsData = new BuildingNeedData[0];

	/// <summary>
	/// Returns the first entry matching both type and era. Otherwise it logs an error and returns
	/// null, and GetRandomBuildingRequirements then throws when it reads possibleTechnologies.
	/// </summary>
	public BuildingNeedData GetBuildingNeedData (BuildingType buildingType, TechnologyEra era)
	{
		foreach (BuildingNeedData bnd in buildingNeedsData) {
			if (bnd.buildingType == buildingType && bnd.era == era) {
				return bnd;
			}
		}

		Debug.LogError ("Couldn't find BuildingNeedData for building type " + buildingType + " in " + era + " era");
		return null;
	}

	public List<Building_Requirement> GetRandomBuildingRequirements (BuildingType buildingType, TechnologyEra era)
	{
		List<Building_Requirement> randomRequirements = new List<Building_Requirement> ();
		BuildingNeedData bnd = GetBuildingNeedData (buildingType, era);
		// Creates one requirement per possible technology, then adjusts toward requirementCount.
		// With 2 technologies and requirementCount 5, three requiredAmount increments land on
		// random entries. With 4 technologies and requirementCount 2, two random entries are
		// removed.
		int t = 0;
		foreach (BaseTechnologyCategory technologyCategory in bnd.possibleTechnologies) {
			randomRequirements.Add (new Building_Requirement (technologyCategory, 1, 0));
			t++;
		}

		if (t != bnd.requirementCount) {
			if (t < bnd.requirementCount) {
				for (int r = bnd.requirementCount - t; r > 0; r--) {
					// Random.Range with ints excludes its upper bound, so any index can be picked.
					// If the list is empty, it returns 0 and the indexing throws.
					randomRequirements [Random.Range (0, randomRequirements.Count)].requiredAmount++;
				}
			} else {
				for (int r = t - bnd.requirementCount; r > 0; r--) {
					randomRequirements.RemoveAt (Random.Range (0, randomRequirements.Count));
				}
			}
		}

		return randomRequirements;
	}
}
