// Stands in for NGUI's UIGrid: lays out its children in cells, ordered by name.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public float cellWidth = 200f;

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
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		// This stub always sorts by name. NGUI's grid sorts only as its sorting setting asks.
		list = list.OrderBy(t => t.name, System.StringComparer.CurrentCulture).ToList();
		for (int x = 0; x < list.Count; ++x)
		{
			list[x].localPosition = new Vector3(cellWidth * x, 0f, list[x].localPosition.z);
		}
	}
}
