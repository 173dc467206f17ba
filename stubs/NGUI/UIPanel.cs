// Stands in for NGUI's UIPanel: its alpha and depth, kept as values.
using UnityEngine;

public class UIPanel : UIRect
{
	public int depth;

	[SerializeField]
	float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}
}
