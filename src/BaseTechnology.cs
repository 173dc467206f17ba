/*
 * Serializable record of a technology tied to a material type, holding its cost, score thresholds,
 * and sustainability and happiness modifiers. Derived properties turn the modifiers into ratings
 * using the cutoffs in Globals. They also map the type to a broader category by integer division,
 * and build localization keys and icon names from the type, the name or the category.
 */
using UnityEngine;

[System.Serializable]
public class BaseTechnology
{
	public string name = string.Empty;
	public BaseMaterialType type = BaseMaterialType.Brick_1;
	public int totalCost = 100;
	public int topScoreThreshold = 50;
	public int mediumScoreThreshold = 200;
	public int sustainabilityModifier = 0;
	public int happinessModifier = 0;
	
	public BaseTechnology() {}
	
	/// <summary>
	/// Copies only the type, the cost and both modifiers. The name and the two score thresholds
	/// keep their field defaults (empty, 50 and 200).
	/// </summary>
	public BaseTechnology(BaseTechnology bt)
	{
		type = bt.type;
		totalCost = bt.totalCost;
		happinessModifier = bt.happinessModifier;
		sustainabilityModifier = bt.sustainabilityModifier;
	}
	
	public BaseTechnology(BaseMaterialType type, int totalCost)
	{
		this.type = type;
		this.totalCost = totalCost;
		// An entry for this type must exist in TechnologyController, because the result is
		// dereferenced without a null check. Reaching TechnologyController.instance may also
		// create the controller.
		BaseTechnology bt = TechnologyController.instance.GetBaseTechnologyFromMaterialType(this.type);
		sustainabilityModifier = bt.sustainabilityModifier;
		happinessModifier = bt.happinessModifier;
	}
	
	public BaseTechnologyCategory baseType
	{
		// Integer division groups types in blocks of ten. An enum value of 23 gives category 2,
		// and every value from 20 through 29 shares that category.
		get { return (BaseTechnologyCategory)((int)type/10); }
	}
	
	public VariableRating sustainabilityRating
	{
		get { 
			// The sign is ignored. With cutoffs 40 and 20, a modifier of -25 has effect 25 and
			// rates Two, 40 rates Three, 5 rates One and 0 rates None. happinessRating below uses
			// the same bands.
			int effect = Mathf.Abs(sustainabilityModifier);
			if(effect >= Globals.variableRatingHighCutoff)
			{
				return VariableRating.Three;
			}
			else if(effect >= Globals.variableRatingMediumCutoff)
			{
				return VariableRating.Two;
			}
			else if(effect > 0)
			{
				return VariableRating.One;
			}
			else
			{
				return VariableRating.None;
			}
		}
	}

	public VariableRating happinessRating
	{
		get { 
			int effect = Mathf.Abs(happinessModifier);
			if(effect >= Globals.variableRatingHighCutoff)
			{
				return VariableRating.Three;
			}
			else if(effect >= Globals.variableRatingMediumCutoff)
			{
				return VariableRating.Two;
			}
			else if(effect > 0)
			{
				return VariableRating.One;
			}
			else
			{
				return VariableRating.None;
			}
		}
	}
	
	public string localizedName
	{
		get { return Local.STR[type.ToString()]; }
	}
	

	
	public string iconName
	{
        get
        {
            // If MaterialsController has no material of this type, GetMaterial logs an error and
            // the name is built from the type instead; Steel_2, for example, gives
            // "MATERIALS_steel_2".
            BaseMaterial m = MaterialsController.get.GetMaterial(type);
            
            if ( m != null)
            {
                return m.iconName;
            }
            else
            {
                return "MATERIALS_" + type.ToString().ToLower();
            }
        }
	}
	
	public string silhouetteIconName
	{
		get { return "TECHNOLOGY_SILHOUETTE_"+type.ToString().ToLower(); }
	}
	
	public string description
	{
		get { return Local.STR["TechnologyDescription_"+name]; }
	}


	// Base technology

	public string baseLocalizedName
	{
		get { return Local.STR[baseType.ToString()]; }
	}

	public string baseIconName
	{
		get { return "NEEDS_"+baseType.ToString().ToLower();}
	}

	public string baseDescription
	{
		get { return Local.STR["Needs_Description_"+baseType.ToString()]; }
	}
}
