/*
 * Holds the serializable game state of one building: its type and era, happiness and
 * sustainability scores, habitant state and desire, and a list of technology requirements. The
 * totals and isFullUpgraded are recomputed from that list on every read, so the list is the only
 * upgrade state. UpdateBuildingData replaces the list from a Building_Data, UpdateModifiers shifts
 * both scores within 0 to 100, and GetRandomUnfinishedTechnology picks a requirement that still
 * has work left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Building_Backend
{
	public BuildingType buildingType;

	public int happiness;

	public int sustainability;

	public bool showParticles;

	/// <summary>
	/// Starts empty, so a building with no requirements has both totals at 0 and counts as fully
	/// upgraded.
	/// </summary>
	public List<Building_Requirement> buildingRequirements = new List<Building_Requirement>();

	public TechnologyEra era = TechnologyEra.Primitive;

	public HabitantState habitantState;

	public BaseTechnologyCategory habitantDesire = BaseTechnologyCategory.None;

	public int getTotalBuildRequirements
	{
		get
		{
			int totalRequired = 0;
			for (int i = 0; i < buildingRequirements.Count; i++)
			{
				totalRequired += buildingRequirements[i].requiredAmount;
			}
			return totalRequired;
		}
	}

	public int getTotalBuildCompleted
	{
		get
		{
			int totalCompleted = 0;
			for (int i = 0; i < buildingRequirements.Count; i++)
			{
				totalCompleted += buildingRequirements[i].completedAmount;
			}
			return totalCompleted;
		}
	}

	/// <summary>
	/// Compares the sums rather than each entry: with (required 3, completed 1) and (required 2,
	/// completed 4) both totals are 5, so this returns true.
	/// </summary>
	public bool isFullUpgraded
	{
		get
		{
			return getTotalBuildCompleted >= getTotalBuildRequirements;
		}
	}

	public Building_Backend()
	{
	}

	public Building_Backend(Building_Backend bb)
	{
		buildingType = bb.buildingType;
		happiness = bb.happiness;
		sustainability = bb.sustainability;
		era = bb.era;
		// Copies into a new list, so adding or removing entries on either building leaves the
		// other's list unchanged.
		buildingRequirements = new List<Building_Requirement>(bb.buildingRequirements);
		habitantState = bb.habitantState;
		habitantDesire = bb.habitantDesire;
		showParticles = bb.showParticles;
	}

	public Building_Backend(BuildingType buildingType, TechnologyEra era)
	{
		this.buildingType = buildingType;
		this.era = era;
	}

	/// <summary>
	/// Resets only the two scores and the era; type and requirements keep their current values.
	/// </summary>
	public void SetupBuildingDefaultStartingValues()
	{
		happiness = Globals.buildingStartingHappiness;
		sustainability = Globals.buildingStartingSustainability;
		era = TechnologyEra.Primitive;
	}

	public void UpdateBuildingData(Building_Data bd)
	{
		List<Building_Requirement> requirements = new List<Building_Requirement>();
		foreach (Building_Requirement requirement in bd.buildingRequirements)
		{
			// Builds a fresh Building_Requirement for each entry rather than storing the entries
			// of bd's list.
			requirements.Add(new Building_Requirement(requirement.requiredTechnology, requirement.requiredAmount, requirement.completedAmount));
		}
		buildingRequirements = requirements;
		buildingType = bd.buildingType;
		era = bd.era;
	}

	public void UpdateModifiers(BaseTechnology bt)
	{
		UpdateModifiers(bt.happinessModifier, bt.sustainabilityModifier);
	}

	public void UpdateModifiers(int happinessModifier, int sustainabilityModifier)
	{
		// Each score is clamped to 0..100 after adding the modifier: 95 + 10 gives 100, and 5 - 8
		// gives 0.
		happiness = Mathf.Clamp(happiness + happinessModifier, 0, 100);
		sustainability = Mathf.Clamp(sustainability + sustainabilityModifier, 0, 100);
	}

	public Building_Requirement GetBuildingRequirementFromTechnology(BaseTechnologyCategory btc)
	{
		return buildingRequirements.Find((Building_Requirement b) => b.requiredTechnology == btc);
	}

	public BaseTechnologyCategory GetRandomUnfinishedTechnology(BaseTechnologyCategory previous)
	{
		BaseTechnologyCategory baseTechnologyCategory = BaseTechnologyCategory.None;
		// A requirement is unfinished while completedAmount is below requiredAmount; with none
		// unfinished the method returns None.
		List<Building_Requirement> unfinished = buildingRequirements.FindAll((Building_Requirement b) => b.requiredAmount > b.completedAmount);
		if (unfinished.Count >= 1)
		{
			baseTechnologyCategory = unfinished[UnityEngine.Random.Range(0, unfinished.Count)].requiredTechnology;
			// Rerolls only when another choice exists: with a single unfinished entry it is
			// returned even if it equals previous. Random.Range with int bounds excludes the upper
			// bound, so every index can be picked.
			if (unfinished.Count > 1 && previous != BaseTechnologyCategory.None)
			{
				Debug.Log("available count " + unfinished.Count);
				Debug.Log("previous " + previous);
				do
				{
					baseTechnologyCategory = unfinished[UnityEngine.Random.Range(0, unfinished.Count)].requiredTechnology;
					Debug.Log("attempt -> " + baseTechnologyCategory);
				}
				while (baseTechnologyCategory == previous);
				Debug.Log("success : " + baseTechnologyCategory);
			}
		}
		return baseTechnologyCategory;
	}
}
