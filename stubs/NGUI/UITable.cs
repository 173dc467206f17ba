// Stands in for NGUI's UITable: lays out its active children in a row by their widths, ordered by name.
using System.Linq;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	public Vector2 padding = Vector2.zero;

	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		repositionNow = false;
		Transform[] children = new Transform[transform.childCount];
		for (int i = 0; i < children.Length; ++i) children[i] = transform.GetChild(i);
		float x = 0f;
		foreach (Transform t in children.Where(c => c.gameObject.activeSelf).OrderBy(c => c.name, System.StringComparer.CurrentCulture))
		{
			t.localPosition = new Vector3(x, 0f, t.localPosition.z);
			UIWidget w = NGUITools.GetComp<UIWidget>(t.gameObject);
			x += ((w != null) ? w.width : 0) + padding.x;
		}
	}
}
