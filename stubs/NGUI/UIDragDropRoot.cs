// Stands in for NGUI's UIDragDropRoot: the object dragged items are parented to while dragged.
using UnityEngine;

public class UIDragDropRoot : MonoBehaviour
{
	public static Transform root;

	void OnEnable()
	{
		root = transform;
	}

	void OnDisable()
	{
		if (root == transform) root = null;
	}
}
