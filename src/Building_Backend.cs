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

	public List<Building_Requirement> buildingRequirements = new List<Building_Requirement>();

	public TechnologyEra era = TechnologyEra.Primitive;

	public HabitantState habitantState;

	public BaseTechnologyCategory habitantDesire = BaseTechnologyCategory.None;

	public int getTotalBuildRequirements
	{
		get
		{
			int num = 0;
			for (int i = 0; i < this.buildingRequirements.Count; i++)
			{
				num += this.buildingRequirements[i].requiredAmount;
			}
			return num;
		}
	}

	public int getTotalBuildCompleted
	{
		get
		{
			int num = 0;
			for (int i = 0; i < this.buildingRequirements.Count; i++)
			{
				num += this.buildingRequirements[i].completedAmount;
			}
			return num;
		}
	}

	public bool isFullUpgraded
	{
		get
		{
			return this.getTotalBuildCompleted >= this.getTotalBuildRequirements;
		}
	}

	public Building_Backend()
	{
	}

	public Building_Backend(Building_Backend bb)
	{
		this.buildingType = bb.buildingType;
		this.happiness = bb.happiness;
		this.sustainability = bb.sustainability;
		this.era = bb.era;
		// The new list holds the same requirement objects, so progress changes show in both
		// buildings.
		this.buildingRequirements = new List<Building_Requirement>(bb.buildingRequirements);
		this.habitantState = bb.habitantState;
		this.habitantDesire = bb.habitantDesire;
		this.showParticles = bb.showParticles;
	}

	public Building_Backend(BuildingType buildingType, TechnologyEra era)
	{
		this.buildingType = buildingType;
		this.era = era;
	}

	public void SetupBuildingDefaultStartingValues()
	{
		this.happiness = Globals.buildingStartingHappiness;
		this.sustainability = Globals.buildingStartingSustainability;
		this.era = TechnologyEra.Primitive;
	}

	/// <summary>
	/// Requirements are rebuilt as new objects, so later progress does not change the source data.
	/// </summary>
	public void UpdateBuildingData(Building_Data bd)
	{
		List<Building_Requirement> list = new List<Building_Requirement>();
		foreach (Building_Requirement current in bd.buildingRequirements)
		{
			list.Add(new Building_Requirement(current.requiredTechnology, current.requiredAmount, current.completedAmount));
		}
		this.buildingRequirements = list;
		this.buildingType = bd.buildingType;
		this.era = bd.era;
	}

	public void UpdateModifiers(BaseTechnology bt)
	{
		this.UpdateModifiers(bt.happinessModifier, bt.sustainabilityModifier);
	}

	/// <summary>
	/// Both values stay within 0 to 100; a happiness of 95 with +10 becomes 100.
	/// </summary>
	public void UpdateModifiers(int happinessModifier, int sustainabilityModifier)
	{
		this.happiness = Mathf.Clamp(this.happiness + happinessModifier, 0, 100);
		this.sustainability = Mathf.Clamp(this.sustainability + sustainabilityModifier, 0, 100);
	}

	/// <summary>
	/// Returns null when no requirement uses that category.
	/// </summary>
	public Building_Requirement GetBuildingRequirementFromTechnology(BaseTechnologyCategory btc)
	{
		return this.buildingRequirements.Find((Building_Requirement b) => b.requiredTechnology == btc);
	}

	/// <summary>
	/// Returns None when every requirement is complete.
	/// </summary>
	public BaseTechnologyCategory GetRandomUnfinishedTechnology(BaseTechnologyCategory previous)
	{
		BaseTechnologyCategory baseTechnologyCategory = BaseTechnologyCategory.None;
		List<Building_Requirement> list = new List<Building_Requirement>(this.buildingRequirements.FindAll((Building_Requirement b) => b.requiredAmount > b.completedAmount));
		if (list.Count >= 1)
		{
			baseTechnologyCategory = list[UnityEngine.Random.Range(0, list.Count)].requiredTechnology;
			// With two or more choices, it draws again until the pick differs from previous, so
			// the same category never repeats twice in a row.
			if (list.Count > 1 && previous != BaseTechnologyCategory.None)
			{
				Debug.Log("available count " + list.Count);
				Debug.Log("previous " + previous);
				do
				{
					baseTechnologyCategory = list[UnityEngine.Random.Range(0, list.Count)].requiredTechnology;
					Debug.Log("attempt -> " + baseTechnologyCategory);
				}
				while (baseTechnologyCategory == previous);
				Debug.Log("success : " + baseTechnologyCategory);
			}
		}
		return baseTechnologyCategory;
	}
}
