using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the crafted technologies that have not been handed out yet, one TechnologyWidget per
/// technology in crafting order. In City they are dragged to the residents, in RecipeSelection
/// they open their info. The list is rebuilt whenever the save's list changes.
/// </summary>
public class TechnologyGUI : MonoBehaviour
{
	#region Singleton
	private static TechnologyGUI _instance;
	public static TechnologyGUI instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(TechnologyGUI)) as TechnologyGUI;
			}
			return _instance;
		}
	}
	#endregion

	public GameObject technologyWidgetPrefab;

	public UIGrid technologyGrid;

	private List<GameObject> technologyWidgets = new List<GameObject>();

	private bool subscribed = false;

	public void SetupTechnologyGUI()
	{
		if(!subscribed)
		{
			SaveController.instance.updatedCraftedTechnologies += SetupTechnologyWidgets;
			subscribed = true;
		}
		SetupTechnologyWidgets();
	}

	public void UnSubscribeToEvents()
	{
		if(subscribed)
		{
			SaveController.instance.updatedCraftedTechnologies -= SetupTechnologyWidgets;
			subscribed = false;
		}
	}

	/// <summary>
	/// Widgets are named by their index first, so the grid keeps the crafting order.
	/// </summary>
	private void SetupTechnologyWidgets()
	{
		foreach(GameObject go in technologyWidgets)
		{
			NGUITools.Destroy(go);
		}
		technologyWidgets = new List<GameObject>();

		List<BaseTechnology> technologies = SaveController.instance.craftedTechnologies;
		for(int i = 0; i < technologies.Count; i++)
		{
			GameObject go = NGUITools.AddChild(technologyGrid.gameObject, technologyWidgetPrefab);
			go.name = i.ToString("00") + "_" + technologies[i].type.ToString();
			TechnologyWidget widget = go.GetComponent<TechnologyWidget>();
			widget.SetupTechnologyWidget(technologies[i]);
			widget.SetWidgetState(true);
			technologyWidgets.Add(go);
		}

		technologyGrid.Reposition();
	}
}
