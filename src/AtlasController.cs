/*
 * Holds the UI atlas reference and the list of material atlases, and is loaded as a Resources
 * asset on first access through the static get property. InitializeAtlases points the reference
 * atlas at an HD or SD replacement based on screen size. GetMaterialAtlas finds which material
 * atlas contains a given sprite.
 */
using UnityEngine;

public class AtlasController : MonoBehaviour 
{
	public UIAtlas reference = null;
	private GameObject replacementReference = null;

	public UIAtlas[] materialAtlases = new UIAtlas[0];

	#region Singleton: AtlasController
	private static AtlasController instance = null;
	public static AtlasController get
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load("Stimulate/EditMode/AtlasController",typeof(AtlasController))as AtlasController;
			}
			
			return instance;
		}
	}
	#endregion
		

	public void InitializeAtlases()
	{
		// Both dimensions must exceed their limits. A 1280x720 screen passes on width but fails on
		// height, so it gets the SD atlas.
		var resolutionIsBigEnoughForHD = Screen.width > 1024 && Screen.height > 768;

		if(resolutionIsBigEnoughForHD)
		{
			reference.replacement = Resources.Load("Atlases/HDAtlas",typeof(UIAtlas))as UIAtlas;
		}else
		{			
			reference.replacement = Resources.Load("Atlases/SDAtlas",typeof(UIAtlas))as UIAtlas;
		}
	}

	public UIAtlas GetMaterialAtlas(string spriteName)
	{
		// Returns the first atlas, in array order, that has the sprite, so a sprite present in two
		// atlases resolves to the earlier one. Returns null when no atlas has it.
		foreach(var currentAtlas in materialAtlases)
		{
			if(currentAtlas.GetSprite(spriteName) != null)
			{
				return currentAtlas;
			}
		}

		return null;
	}
}
