/*
 * Holds the material list and is loaded as a Resources asset on first access through get.
 * GetMaterial returns the first material of a type, or logs an error and returns null.
 * SetImageReferences overwrites every material's icon name with one built from its type.
 */
using UnityEngine;

public class MaterialsController : MonoBehaviour 
{
	public BaseMaterial[] materials = new BaseMaterial[0];
	
	#region Singleton: MaterialsController
	private static MaterialsController instance = null;
	public static MaterialsController get
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load("Stimulate/EditMode/MaterialsController",typeof(MaterialsController))as MaterialsController;
			}
			
			return instance;
		}
	}
	#endregion

	public void SetImageReferences()
	{
		for(int i = 0; i < materials.Length; i++)
		{
			// For example, a material of type Brick_1 gets "MATERIALS_brick_1".
			materials[i].iconName = "MATERIALS_"+materials[i].type.ToString().ToLower();
		}
	}

	public BaseMaterial GetMaterial(BaseMaterialType type)
	{
		foreach(BaseMaterial m in materials)
		{
			if(m.type == type)
			{
				return m;
			}
		}
		
		Debug.LogError("Couldn't find material "+type+", has it been set up in the MaterialsController?");
		
		return null;
	}
}
