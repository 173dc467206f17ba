using UnityEngine;

/// <summary>
/// City scene root: sets up the buildings from the save and the crafted-technology list when the
/// scene loads, and releases their subscriptions when it is left.
/// </summary>
public class City_GameController : MonoBehaviour
{
	#region Singleton
	private static City_GameController _instance;
	public static City_GameController instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(City_GameController)) as City_GameController;
			}
			return _instance;
		}
	}
	#endregion

	private BuildingController _buildingController;
	public BuildingController buildingController
	{
		get
		{
			if(_buildingController == null)
			{
				_buildingController = GetComponent<BuildingController>();
			}
			return _buildingController;
		}
	}

	private CityGUI _cityGUI;
	public CityGUI cityGUI
	{
		get
		{
			if(_cityGUI == null)
			{
				_cityGUI = GameObject.Find("CityGUI").GetComponent<CityGUI>();
			}
			return _cityGUI;
		}
	}

	public TechnologyEra currentEra
	{
		get { return SaveController.instance.GetCurrentEra(); }
	}

	public void Init()
	{
		buildingController.SetupController();
		TechnologyGUI.instance.SetupTechnologyGUI();
	}

	public void Cleanup()
	{
		buildingController.UnSubscribeToEvents();
		TechnologyGUI.instance.UnSubscribeToEvents();
	}
}
