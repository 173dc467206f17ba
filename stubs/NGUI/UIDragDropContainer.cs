// Stands in for NGUI's UIDragDropContainer: marks a drop target; items dropped on it go under reparentTarget, or under it when that is null.
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}
