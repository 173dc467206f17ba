/*
 * Builds a CitizenData of body-part sprites for a technology era and building type. It loads every
 * sprite in the era's resource folder, keeps those whose names contain the building-type text, and
 * hands them to the CitizenData constructor, which assigns parts by the digits in each sprite
 * name. The controller itself is reached through the static get property, which loads one asset
 * from Resources on first access and caches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CitizensController : MonoBehaviour 
{
	public CitizenData[] citizens = new CitizenData[0];

	private static CitizensController instance = null;
	public static CitizensController get
	{
		get
		{
			if (instance == null)
			{
				// Loaded on first access only; if the asset is missing, the `as` cast yields null,
				// nothing is cached and the next access tries again.
				instance = Resources.Load("Stimulate/EditMode/CitizensController", typeof(CitizensController)) as CitizensController;
			}
			
			return instance;
		}
	}

	public CitizenData GetCitizenData(TechnologyEra era, BuildingType buildingType)
	{
		// Underscores are dropped and the text is lowercased, so an era named like Early_Age maps
		// to the folder "earlyage".
		string eraString = era.ToString().Replace("_", string.Empty).ToLower();
		// Digits 1 and 2 are stripped so numbered variants share sprites. The "powerplant"
		// replacement runs after ToLower so it matches any casing: PowerPlant2 becomes
		// "powerplant" and then "power_plant".
		string buildingTypeString = buildingType.ToString().Replace("1", string.Empty).Replace("2", string.Empty).ToLower().Replace("powerplant", "power_plant");

		Sprite[] sprites = Resources.LoadAll<Sprite>("Graphics/Citizens/" + eraString);

		List<Sprite> foundSprites = new List<Sprite>();

		foreach(Sprite sprite in sprites)
		{
			// This is a substring match, so a type whose text is part of a longer name also picks
			// up that name's sprites. If nothing matches, the result has every part null.
			if (sprite.name.Contains(buildingTypeString))
			{
				foundSprites.Add(sprite);
			}
		}

		return new CitizenData(foundSprites.ToArray());
	}
}

[System.Serializable]
public class CitizenData
{
	public TechnologyEra era = TechnologyEra.Primitive;

	public Sprite torso;
	public Sprite head;
	public Sprite frontUpperArm;
	public Sprite frontLowerArm;
	public Sprite frontHand;
	public Sprite frontLowerLeg;
	public Sprite frontUpperLeg;
	public Sprite frontFoot;
	public Sprite butt;
	public Sprite backHand;
	public Sprite backUpperArm;
	public Sprite backLowerArm;
	public Sprite backFoot;
	public Sprite backUpperLeg;
	public Sprite backLowerLeg;

	public bool showInCustomInspector = false;

	public CitizenData() {}

	/// <summary>
	/// Each sprite is tested against every digit independently, so a name with several digits fills
	/// several parts, and a later sprite overwrites an earlier one for the same part. Front and
	/// back limbs receive the same sprite, and era keeps its default.
	/// </summary>
	public CitizenData(Sprite[] sprites)
	{
		foreach(Sprite sprite in sprites)
		{
			if (sprite.name.Contains("0"))
			{
				head = sprite;
			}
			if (sprite.name.Contains("1"))
			{
				torso = sprite;
			}
			if (sprite.name.Contains("2"))
			{
				backUpperArm = frontUpperArm = sprite;
			}
			if (sprite.name.Contains("3"))
			{
				backLowerArm = frontLowerArm = sprite;
			}
			if (sprite.name.Contains("4"))
			{
				backHand = frontHand = sprite;
			}
			if (sprite.name.Contains("5"))
			{
				backLowerLeg = frontLowerLeg = sprite;
			}
			if (sprite.name.Contains("6"))
			{
				backUpperLeg = frontUpperLeg = sprite;
			}
			if (sprite.name.Contains("8"))
			{
				butt = sprite;
			}
			if (sprite.name.Contains("9"))
			{
				backFoot = frontFoot = sprite;
			}
		}
	}

	/// <summary>
	/// Sets each part exactly as given; era stays at its default.
	/// </summary>
	public CitizenData(Sprite torso, Sprite head, Sprite frontUpperArm, Sprite frontLowerArm, Sprite frontHand, Sprite frontLowerLeg, Sprite frontUpperLeg, Sprite frontFoot, Sprite butt, Sprite backHand, Sprite backUpperArm, Sprite backLowerArm, Sprite backFoot, Sprite backUpperLeg, Sprite backLowerLeg)
	{
		this.torso = torso;
		this.head = head;
		this.frontUpperArm = frontUpperArm;
		this.frontLowerArm = frontLowerArm;
		this.frontHand = frontHand;
		this.frontLowerLeg = frontLowerLeg;
		this.frontUpperLeg = frontUpperLeg;
		this.frontFoot = frontFoot;
		this.butt = butt;
		this.backHand = backHand;
		this.backUpperArm = backUpperArm;
		this.backLowerArm = backLowerArm;
		this.backFoot = backFoot;
		this.backUpperLeg = backUpperLeg;
		this.backLowerLeg = backLowerLeg;
	}
}
