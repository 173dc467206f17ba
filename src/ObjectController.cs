using UnityEngine;

/// <summary>
/// Base of the scene controllers that spawn objects; spawned objects are kept under the
/// controller, so they leave with its scene.
/// </summary>
public class ObjectController : MonoBehaviour
{
	public void ManageInstantiatedObject(GameObject obj)
	{
		obj.transform.parent = transform;
	}
}
