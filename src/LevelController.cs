/*
 * Supplies the level sets configured on a Resources prefab asset, loading and caching that asset
 * on first access.
 */
using UnityEngine;

public class LevelController : MonoBehaviour
{
	private static LevelController instance = null;
	public static LevelController get { get {
			if (instance == null) instance = Resources.Load ("Stimulate/EditMode/LevelController", typeof(LevelController)) as LevelController;
			return instance;
		} }

	public LevelSet[] levelSets = new LevelSet[0];
}
