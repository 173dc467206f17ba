using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The City scene: "City_GameController" with the BuildingController (building data for every
/// building need, the slots, the building prefab with its resident), the main camera and input,
/// "CityGUI" with its popups, the speech bubbles, the crafted technology list, the achievement
/// popup under "UI Root", the tutorial steps 1-4, 24 and 25 and the scene buttons.
/// </summary>
public static class CityScene
{
	/// <summary>
	/// World distance between two building slots.
	/// </summary>
	const float slotSpacing = 6f;

	public static void Build()
	{
		Camera camera = Kit.MainCamera();
		camera.gameObject.AddComponent<MainCamera>();
		Kit.Obj<InputController>("InputController");

		GameObject uiRoot = Kit.UIRoot();
		Kit.Obj<UIDragDropRoot>("DragDropRoot", uiRoot);

		GameObject guiObject = Kit.Obj("CityGUI", uiRoot);
		CityGUI gui = guiObject.AddComponent<CityGUI>();

		gui.technologyInfoPanel = Kit.Obj("technologyInfoPanel", guiObject, false);
		Kit.Button("HideTechnologyInfoPopupButton", gui.technologyInfoPanel, gui.HideTechnologyInfoPopup);

		AchievementsPanel.Build(gui, guiObject, gui.ShowAchievementsPanel, gui.HideAchievementsPanel, gui.AchievementsReturnButton);

		// The end-of-era popup: BuildingController fills and shows it, CityGUI closes it.
		GameObject endEra = Kit.Panel(Kit.Obj("endEraPopupObject", guiObject, false), 20);
		gui.endEraPanel = endEra;
		Kit.Button("ContinueFromEndEraPopupButton", endEra, gui.ContinueFromEndEraPopup);

		GameObject controllerObject = Kit.Obj("City_GameController");
		controllerObject.AddComponent<City_GameController>();
		BuildingController buildings = controllerObject.AddComponent<BuildingController>();
		buildings.endEraPopupObject = endEra;
		// Raised until the end-era popup shows; the popups above it still take clicks.
		buildings.blockPanel = Kit.Blocker(Kit.Obj("blockPanel", uiRoot, false), 10);
		buildings.endEraCraftingTechsGrid = Kit.Obj<UIGrid>("endEraCraftingTechsGrid", endEra);
		buildings.endEraCraftedTechPrefab = Kit.Prefab<CraftedTechnologyWidget>("CraftedTechnologyWidget").gameObject;
		buildings.craftedTechArrowLeft = Kit.Button("ShiftCraftedTechsLeftButton", endEra, buildings.ShiftCraftedTechsLeft).gameObject;
		buildings.craftedTechArrowRight = Kit.Button("ShiftCraftedTechsRightButton", endEra, buildings.ShiftCraftedTechsRight).gameObject;
		buildings.buildingPrefab = BuildingPrefab();
		buildings.buildingsData = BuildingsData();
		Kit.Set(buildings, "buildingContainers", BuildingSlots());

		SpeechBubbleGUI bubbles = Kit.Obj<SpeechBubbleGUI>("SpeechBubbleGUI", uiRoot);
		bubbles.speechBubbleWidgetPrefab = SpeechBubbleWidgetPrefab();

		TechnologyGUI technologies = Kit.Obj<TechnologyGUI>("TechnologyGUI", uiRoot);
		technologies.technologyGrid = Kit.Obj<UIGrid>("TechnologyGrid", technologies.gameObject);
		technologies.technologyWidgetPrefab = TechnologyWidgetPrefab();

		Kit.Obj<FundWidget>("FundWidget", uiRoot);
		Kit.Obj<StarsWidget>("StarsWidget", uiRoot);

		// Shown by AchievementsController for 3 seconds; a click opens the achievement.
		GameObject unlocked = Kit.Panel(Kit.Obj("AchievementUnlocked", uiRoot, false), 20);
		Kit.Obj<AchievementPopupButton>("AchievementPopupButton", unlocked);

		Kit.Obj<SceneChangeButton>("CraftingButton", uiRoot).levelToLoad = LevelLoader.LevelNames.RecipeSelection;
		Kit.Obj<GoToMenuButton>("GoToMenuButton", uiRoot);

		GameObject tutorials = Tutorials.Panel(uiRoot);
		Tutorials.Next(tutorials, 1);
		Tutorials.Step(tutorials, 2);
		Tutorials.Next(tutorials, 3);
		Tutorials.Step(tutorials, 4);
		Tutorials.Step(tutorials, 24);
		Tutorials.Next(tutorials, 25).endTutorialOnContinue = true;
	}

	/// <summary>
	/// A building: its resident (clickable, with the world speech bubble), its progress bar and
	/// its sustainability looks.
	/// </summary>
	static GameObject BuildingPrefab()
	{
		Building building = Kit.Prefab<Building>("Building");
		GameObject habitantObject = Kit.PrefabChild("Habitant", building.gameObject);
		Habitant habitant = habitantObject.AddComponent<Habitant>();
		habitantObject.AddComponent<BoxCollider2D>();
		habitantObject.AddComponent<Animator>();
		habitant.habitantSpeechBubble = Kit.PrefabChild("SpeechBubble", habitantObject).AddComponent<Habitant_Speechbubble>();
		Kit.PrefabChild("ProgressBar", building.gameObject).AddComponent<ProgressBarWidget>();
		Kit.PrefabChild("SustainabilityAdjuster", building.gameObject).AddComponent<SustainabilityAdjuster>();
		return building.gameObject;
	}

	/// <summary>
	/// One entry per (building type, era) the building needs name.
	/// </summary>
	static List<Building_Data> BuildingsData()
	{
		List<Building_Data> list = new List<Building_Data>();
		foreach (BuildingNeedData need in NeedsController.get.buildingNeedsData)
		{
			if (list.Exists(bd => bd.buildingType == need.buildingType && bd.era == need.era))
				continue;
			Building_Data data = new Building_Data();
			data.name = need.buildingType.ToString();
			data.buildingType = need.buildingType;
			data.era = need.era;
			data.habitantOffset = new Vector2(1f, -1f);
			list.Add(data);
		}
		return list;
	}

	/// <summary>
	/// Enough slots of each type for the largest city of any era (House1 and House2 share theirs),
	/// spread along the map.
	/// </summary>
	static List<BuildingType_Container> BuildingSlots()
	{
		Dictionary<BuildingType, int> needed = new Dictionary<BuildingType, int>();
		foreach (TechnologyEra era in System.Enum.GetValues(typeof(TechnologyEra)))
		{
			Dictionary<BuildingType, int> count = new Dictionary<BuildingType, int>();
			foreach (BuildingNeedData need in NeedsController.get.buildingNeedsData)
			{
				if (need.era != era)
					continue;
				BuildingType type = need.buildingType == BuildingType.House2 ? BuildingType.House1 : need.buildingType;
				int n;
				count.TryGetValue(type, out n);
				count[type] = n + 1;
			}
			foreach (KeyValuePair<BuildingType, int> pair in count)
			{
				int n;
				needed.TryGetValue(pair.Key, out n);
				needed[pair.Key] = Mathf.Max(n, pair.Value);
			}
		}

		List<BuildingType_Container> slots = new List<BuildingType_Container>();
		GameObject parent = Kit.Obj("BuildingSlots");
		foreach (BuildingType type in System.Enum.GetValues(typeof(BuildingType)))
		{
			int n;
			needed.TryGetValue(type, out n);
			for (int i = 0; i < n; i++)
				slots.Add(Slot(parent, type, slots.Count));
		}
		float left = -(slots.Count - 1) * slotSpacing / 2f;
		for (int i = 0; i < slots.Count; i++)
			slots[i].transform.position = new Vector3(left + i * slotSpacing, -1f, -1f);
		return slots;
	}

	static BuildingType_Container Slot(GameObject parent, BuildingType type, int positionId)
	{
		GameObject go = Kit.Obj("Slot_" + type + "_" + positionId, parent);
		go.AddComponent<SpriteRenderer>();
		BuildingType_Container slot = go.AddComponent<BuildingType_Container>();
		slot.type = type;
		slot.positionId = positionId;
		return slot;
	}

	/// <summary>
	/// A resident's UI speech bubble: its animated large and small bubbles are found by name, and a
	/// click on it counts as a click on the resident. The large one holds the need's name,
	/// description and price, seen only while it is open.
	/// </summary>
	static GameObject SpeechBubbleWidgetPrefab()
	{
		SpeechBubbleWidget widget = Kit.Prefab<SpeechBubbleWidget>("SpeechBubbleWidget");
		widget.largeSpeechBubble = Kit.PrefabChild("LargeSpeechBubble", widget.gameObject);
		widget.largeSpeechBubble.AddComponent<Animator>();
		widget.largeSpeechBubble.AddComponent<BubbleAnimation>().Set("OpenBig", "CloseBig");
		widget.largeTechnologyName = Kit.PrefabChild("Name", widget.largeSpeechBubble).AddComponent<UILabel>();
		widget.largeTechnologyDescription = Kit.PrefabChild("Description", widget.largeSpeechBubble).AddComponent<UILabel>();
		widget.largeTechnologyPrice = Kit.PrefabChild("Price", widget.largeSpeechBubble).AddComponent<UILabel>();
		widget.smallSpeechBubble = Kit.PrefabChild("SmallSpeechBubble", widget.gameObject);
		widget.smallSpeechBubble.AddComponent<Animator>();
		widget.smallSpeechBubble.AddComponent<BubbleAnimation>().Set("OpenSmall", "CloseSmall");
		// The reward a dragged technology would bring, on either bubble.
		widget.largeRewardObject = Kit.PrefabChild("LargeReward", widget.largeSpeechBubble);
		widget.smallRewardObject = Kit.PrefabChild("SmallReward", widget.smallSpeechBubble);
		widget.rewardLabels = new UILabel[] { Kit.PrefabChild("Reward", widget.largeRewardObject).AddComponent<UILabel>(),
			Kit.PrefabChild("Reward", widget.smallRewardObject).AddComponent<UILabel>() };
		widget.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(widget.PressedSpeechBubble));
		return widget.gameObject;
	}

	/// <summary>
	/// A crafted technology tile; its button is dragged to a resident (City) or tapped for info.
	/// </summary>
	public static GameObject TechnologyWidgetPrefab()
	{
		TechnologyWidget widget = Kit.Prefab<TechnologyWidget>("TechnologyWidget");
		widget.gameObject.AddComponent<UISprite>();
		TechnologyButton button = Kit.PrefabChild("TechnologyButton", widget.gameObject).AddComponent<TechnologyButton>();
		button.restriction = UIDragDropItem.Restriction.PressAndHold;
		widget.technologyButton = button;
		return widget.gameObject;
	}
}

/// <summary>
/// Stands in for a speech bubble's animator controller: the bubble starts closed (scaled to
/// nothing); its open trigger scales it up and its close trigger back down, as the clips do.
/// </summary>
public class BubbleAnimation : MonoBehaviour
{
	public string openTrigger;
	public string closeTrigger;

	public void Set(string open, string close)
	{
		openTrigger = open;
		closeTrigger = close;
	}

	void Awake()
	{
		transform.localScale = Vector3.zero;
	}

	void Update()
	{
		Animator animator = GetComponent<Animator>();
		if (animator.triggers.Remove(openTrigger))
			transform.localScale = Vector3.one;
		if (animator.triggers.Remove(closeTrigger))
			transform.localScale = Vector3.zero;
	}
}
