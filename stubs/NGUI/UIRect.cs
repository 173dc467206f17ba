// Stands in for NGUI's UIRect: the anchors and alpha of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
	}
}
