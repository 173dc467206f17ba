/*
 * Singleton holding the base technology list; it is found in the scene or instantiated from a
 * Resources prefab on first access. One lookup matches by material type and returns the first
 * match, or null if none matches. The other matches by the category derived from the type and
 * returns a new list, which is empty when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechnologyController : MonoBehaviour
{
	public List<BaseTechnology> baseTechnologies = new List<BaseTechnology>();
	
	#region Singleton
	private static TechnologyController _instance;
	public static TechnologyController instance 
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(TechnologyController)) as TechnologyController;
				if(_instance == null)
				{
                    _instance = Instantiate(Resources.Load("Stimulate/EditMode/TechnologyController", typeof(TechnologyController))) as TechnologyController;
					_instance.Init();
				}
			}
			return _instance;
		}
	}

	protected void Init()
	{
		
	}
	
	#endregion
	
	public BaseTechnology GetBaseTechnologyFromMaterialType(BaseMaterialType type)
	{
		return baseTechnologies.Find(delegate(BaseTechnology b){return b.type == type;});
	}
	
	public List<BaseTechnology> GetBaseTechnologyFromTechnologyCategory(BaseTechnologyCategory type)
	{
		return baseTechnologies.FindAll(delegate(BaseTechnology b){return b.baseType == type;});
	}


}
