// Stands in for NGUI's NGUITools: the helper calls the game makes.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent) { return Attach(parent, new GameObject()); }

	public static GameObject AddChild(GameObject parent, GameObject prefab) { return Attach(parent, Object.Instantiate(prefab) as GameObject); }

	static GameObject Attach(GameObject parent, GameObject go)
	{
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void Destroy(Object obj)
	{
		if (obj != null)
		{
			if (obj is GameObject)
			{
				(obj as GameObject).transform.parent = null;
			}
			Object.Destroy(obj);
		}
	}

	public static Camera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		for (int i = 0; i < UICamera.list.Count; ++i)
		{
			UICamera uc = UICamera.list[i];
			Camera cam = (uc != null) ? GetComp<Camera>(uc.gameObject) : null;
			if (cam != null && (cam.cullingMask & layerMask) != 0) return cam;
		}
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & layerMask) != 0) return main;
		foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
		{
			Camera cam = o as Camera;
			if (cam != null && cam.enabled && (cam.cullingMask & layerMask) != 0) return cam;
		}
		return null;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		return FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		while (trans != null)
		{
			T comp = GetComp<T>(trans.gameObject);
			if (comp != null) return comp;
			trans = trans.parent;
		}
		return null;
	}

	/// <summary>
	/// This method has an empty body in this stub. NGUI's version tells each widget below the
	/// object that its parent has changed.
	/// </summary>
	public static void MarkParentAsChanged(GameObject go)
	{
	}

	// GetComponent without the engine's placeholder fill-in: the component if the object has it, else null.
	internal static T GetComp<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		T[] comps = go.GetComponents<T>();
		return comps.Length > 0 ? comps[0] : null;
	}
}
