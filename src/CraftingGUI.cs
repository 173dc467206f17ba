/*
 * Runs the NGUI interface of the crafting screen: the tool and material inventory buttons, the
 * condition indicators for tools, the flashing cost label, the recipe, step, completion and
 * leave-scene popups, and the achievements panel. Game state comes from a CraftingController and a
 * ShopGUI, each found by object name on first use and then cached. The shop's open state decides
 * whether the add buttons may show. Update polls the drag-drop root every frame to decide whether
 * an empty material slot is offered. AddIndicator must have created an indicator before its
 * Set/Resetted methods do anything, since they skip while the matching field is null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CraftingGUI : MonoBehaviour
{	
	public GameObject inventoryPanelObject;
	public GameObject toolsPanelObject;
	public GameObject expensesPanelObject;
	
	public GameObject recipeGridPopupObject;
	public GameObject intermediateStepPopupObject;
	public GameObject completedTechnologyPopupObject;
	
	/// <summary>
	/// Every tool method here turns the empty slot off or the add button off, so at most one of
	/// this pair is visible at a time.
	/// </summary>
	public GameObject toolInventoryAddButtonObject;
	public GameObject toolInventoryEmptySlotObject;
	public GameObject materialInventoryAddButtonObject;
	public GameObject materialInventoryEmptySlotObject;
	
	public GameObject leaveScenePopupObject;
	
	public UILabel costLabel;
	
	/// <summary>
	/// EnableGridsImages turns these back on when the recipe popup closes, undoing the
	/// deactivations done by SetGridImages.
	/// </summary>
	public GameObject[] gridSpriteObjects = new GameObject[0];
	
	/// <summary>
	/// Element i is active only while i is below the inventory material count; with 4 backgrounds
	/// and 2 materials, elements 0 and 1 show and 2 and 3 hide.
	/// </summary>
	public GameObject[] inventoryBackgroundObjects = new GameObject[0];
	
	/// <summary>
	/// Start replaces this default with the label's real font size, and the cost flash always ends
	/// at this size.
	/// </summary>
	private int costLabelStartingFontSize = 58;
	/// <summary>
	/// Font size the label reaches halfway through a flash, before it returns to the starting size.
	/// </summary>
	public int costLabelFlashFontSize = 50;
	public Color costLabelFlashNegativeColor = Color.red;
	public Color costLabelFlashPositiveColor = Color.green;
	/// <summary>
	/// Total flash length in seconds, split into two equal halves: shrink or grow toward the flash
	/// size, then back.
	/// </summary>
	public float costLabelFlashTime = 1;
	
	// Popup grids
	private UIGrid recipePopupSingleGrid;
	/// <summary>
	/// These two grids take the images when a recipe has three or more; each shows at most two
	/// sprites.
	/// </summary>
	private UIGrid recipePopupDualGrid1;
	private UIGrid recipePopupDualGrid2;

	public GameObject dragDropRoot;

	// Behind-the-scenes stuff
	private CraftingController _craftingController;
	/// <summary>
	/// Looked up by the object name "CraftingController" on the first read and cached after that;
	/// if no such object exists, GetComponent is called on null and the read throws.
	/// </summary>
	private CraftingController craftingController
	{
		get
		{
			if (_craftingController == null)
			{
				_craftingController = GameObject.Find("CraftingController").GetComponent<CraftingController>();
			}

			return _craftingController;
		}
		set { _craftingController = value; }
	}

	private ShopGUI _shopGUI;
	/// <summary>
	/// Cached the same way as craftingController, using the object named "ShopGUI".
	/// </summary>
	private ShopGUI shopGUI
	{
		get
		{
			if (_shopGUI == null)
			{
				_shopGUI = GameObject.Find("ShopGUI").GetComponent<ShopGUI>();
			}

			return _shopGUI;
		}
		set { _shopGUI = value; }
	}

	// Tool indicators
	public GameObject toolIndicatorBackgroundObject;
	public GameObject toolIndicatorPrefab;
	public GameObject toolIndicatorGridObject;

	/// <summary>
	/// Indexed directly by the number of active indicators, so entry n is the background height for
	/// n visible indicators and entry 0 is never read; the array needs one entry per possible
	/// count.
	/// </summary>
	public int[] toolIndicatorBackgroundHeights = new int[0];

	/// <summary>
	/// Holds every indicator AddIndicator has created; the four typed fields below point into this
	/// list, and UpdateIndicatorsBackground counts its active members.
	/// </summary>
	private List<ToolIndicator> toolIndicators = new List<ToolIndicator>();
	private ToolIndicator timeIndicator;
	private ToolIndicator temperatureIndicator;
	private ToolIndicator pressureIndicator;
	private ToolIndicator ionIndicator;

	// Achievements
	public GameObject achievementsPanelObject;
	public GameObject achievementsOverviewObject;
	public GameObject achievementOverviewObject;
	public GameObject achievementButtonPrefab;
	public UIGrid achievementsOverviewGrid;
	/// <summary>
	/// Set before SpawnAchievements runs, so the achievement buttons are built only once per
	/// lifetime of this component.
	/// </summary>
	private bool spawnedAchievements = false;

	// Other
	public GameObject craftingSlotDropIndicatorObject;
	/// <summary>
	/// Written by the two leave-scene popups and read by LeaveScene, so LeaveScene loads whichever
	/// target was chosen last.
	/// </summary>
	private LevelLoader.LevelNames sceneTarget;

	/// <summary>
	/// The label's font size is captured here, before any flash can change it, and the indicator
	/// background stays hidden until an indicator becomes active.
	/// </summary>
	void Start ()
	{   	
		LocalizeHeaders();

		toolIndicatorBackgroundObject.SetActive(false);

		costLabelStartingFontSize = costLabel.fontSize;

		ShowToolShopButton();
		ShowMaterialShopButton();
	}

	/// <summary>
	/// Polling keeps the empty material slot in step with drag-and-drop, which this class is not
	/// told about directly.
	/// </summary>
	void Update ()
	{
		UpdateMaterialsGrid();
	}

	/// <summary>
	/// The child objects must be named exactly "InventoryLabel" and "ExpensesLabel"; FindChild
	/// returns null otherwise and the .gameObject access throws.
	/// </summary>
	private void LocalizeHeaders()
	{
		GameObject inventoryLabel = inventoryPanelObject.transform.FindChild("InventoryLabel").gameObject;
		inventoryLabel.GetComponent<UILabel>().text = Local.STR["GUI_Inventory_Header"];

		GameObject expensesLabel = expensesPanelObject.transform.FindChild("ExpensesLabel").gameObject;
		expensesLabel.GetComponent<UILabel>().text = Local.STR["GUI_Expenses_Header"];
	}

	/// <summary>
	/// A value of 0 is ignored, leaving the indicator as it was. Values are hours; when the target
	/// recipe shows days, they are divided by 24 and printed with no decimals, so 72 becomes "3".
	/// </summary>
	public void SetTimeLabel(float value)
	{
		if (value == 0)
			return;

		if (timeIndicator != null)
		{
			bool showDays = RecipesController.get.GetRecipe(craftingController.targetTechnology).showTimeInDays;
			float valueToUse = value;
			if (showDays)
			{
				valueToUse = value / 24;
			}
			
			string timeString = string.Format(showDays ? Local.STR["GUI_ConditionIndicator_Time_Days"] : Local.STR["GUI_ConditionIndicator_Time_Hours"], valueToUse.ToString("F0"));
			timeIndicator.SetValue(timeString);
			timeIndicator.gameObject.SetActive(true);
			UpdateIndicatorsBackground();
		}
	}

	/// <summary>
	/// Hides the time indicator without clearing its text; the background is recounted so its
	/// height matches the indicators still shown.
	/// </summary>
	public void TimeLabelResetted()
	{
		// Reset to no time required
		if (timeIndicator != null)
		{
			timeIndicator.gameObject.SetActive(false);
			UpdateIndicatorsBackground();
		}
		   
	}

	/// <summary>
	/// Prints the value with one decimal, so 20 shows as "20.0", then makes the indicator visible
	/// and resizes the background.
	/// </summary>
	public void SetTemperatureLabel(float value)
	{
		if (temperatureIndicator != null)
		{
			string temperatureString = string.Format(Local.STR["GUI_ConditionIndicator_Temperature"], value.ToString("F1"));
			temperatureIndicator.SetValue(temperatureString);
			temperatureIndicator.gameObject.SetActive(true);
			UpdateIndicatorsBackground();
		}
	}

	/// <summary>
	/// Only hides the indicator; the next SetTemperatureLabel call makes it visible again with new
	/// text.
	/// </summary>
	public void TemperatureLabelResetted()
	{
		if (temperatureIndicator != null)
		{
			temperatureIndicator.gameObject.SetActive(false);
			UpdateIndicatorsBackground();
		}
	}

	/// <summary>
	/// Same flow as SetTemperatureLabel, with the pressure format string.
	/// </summary>
	public void SetPressureLabel(float value)
	{
		if (pressureIndicator != null)
		{
			string pressureString = string.Format(Local.STR["GUI_ConditionIndicator_Pressure"], value.ToString("F1"));
			pressureIndicator.SetValue(pressureString);
			pressureIndicator.gameObject.SetActive(true);
			UpdateIndicatorsBackground();
		}
	}

	public void PressureLabelResetted()
	{
		if (pressureIndicator != null)
		{
			pressureIndicator.gameObject.SetActive(false);
			UpdateIndicatorsBackground();
		}
	}

	/// <summary>
	/// Same flow as SetTemperatureLabel, with the ion format string.
	/// </summary>
	public void SetIonLabel(float value)
	{
		if (ionIndicator != null)
		{
			string ionString = string.Format(Local.STR["GUI_ConditionIndicator_Ion"], value.ToString("F1"));
			ionIndicator.SetValue(ionString);
			ionIndicator.gameObject.SetActive(true);
			UpdateIndicatorsBackground();
		}
	}

	public void IonLabelResetted()
	{
		if (ionIndicator != null)
		{
			ionIndicator.gameObject.SetActive(false);
			UpdateIndicatorsBackground();
		}
	}

	/// <summary>
	/// Sets only the text; unlike the two-argument overload, it starts no flash and leaves color
	/// and size alone.
	/// </summary>
	public void SetCostLabel(int value)
	{
		costLabel.text = value.ToString();
	}

	/// <summary>
	/// negative chooses the flash color: costLabelFlashNegativeColor when true,
	/// costLabelFlashPositiveColor when false.
	/// </summary>
	public void SetCostLabel(int value, bool negative)
	{
		costLabel.text = value.ToString();

		// A flash in progress is stopped by name, so only the new one writes fontSize and color.
		StopCoroutine("FlashCostLabel");
		StartCoroutine("FlashCostLabel", negative);
	}

	/// <summary>
	/// Runs in two phases of costLabelFlashTime / 2 seconds each. Mathf.Lerp clamps its fraction to
	/// 0..1, so the last frame of each phase lands exactly on the end size. With a time of 1, a
	/// start of 58 and a flash size of 50, the size is Lerp(58, 50, 0.5) = 54 at 0.25 s, 50 at 0.5
	/// s and 58 again at 1 s.
	/// </summary>
	private IEnumerator FlashCostLabel(bool negative)
	{
		float startTime = Time.time;
		// Read from the label, not from costLabelStartingFontSize, so a flash that replaces a
		// stopped one starts from the size the old one left.
		float startSize = costLabel.fontSize;
		float endSize = costLabelFlashFontSize;

		costLabel.color = negative ? costLabelFlashNegativeColor : costLabelFlashPositiveColor;

		float halfTime = costLabelFlashTime / 2;
		float elapsed;
		do
		{
			elapsed = Time.time - startTime;
			costLabel.fontSize = Mathf.RoundToInt(Mathf.Lerp(startSize, endSize, elapsed / halfTime));
			yield return 0;
		}
		while (elapsed < costLabelFlashTime / 2);

		startTime = Time.time;
		// The second phase always grows or shrinks from the flash size back to the size captured
		// in Start.
		startSize = costLabelFlashFontSize;
		endSize = costLabelStartingFontSize;

		do
		{
			elapsed = Time.time - startTime;
			costLabel.fontSize = Mathf.RoundToInt(Mathf.Lerp(startSize, endSize, elapsed / halfTime));
			yield return 0;
		}
		while (elapsed < costLabelFlashTime / 2);

		// Resetting color and size at the end leaves the label in its normal state, whatever the
		// frame timing was.
		costLabel.color = Color.white;
		costLabel.fontSize = costLabelStartingFontSize;
	}

	/// <summary>
	/// Each indicator is created from the prefab as a child of the grid, set up with a reset-value
	/// label and kept hidden until a Set*Label call shows it. A temperature indicator is only
	/// created while none exists. Tool types not listed here create nothing and only recount the
	/// background.
	/// </summary>
	public void AddIndicator (InteractionToolType toolType)
	{
		if (toolType == InteractionToolType.Temperature && temperatureIndicator == null)
		{
			GameObject instance = NGUITools.AddChild(toolIndicatorGridObject, toolIndicatorPrefab);
			ToolIndicator indicator = instance.GetComponent<ToolIndicator>();

			string temperatureString = string.Format(Local.STR["GUI_ConditionIndicator_Temperature"], Globals.temperatureToolResetValue);
			indicator.Setup(toolType, temperatureString);
			toolIndicators.Add(indicator);
			temperatureIndicator = indicator;
			indicator.gameObject.SetActive(false);
			indicator.GetComponent <UIWidget>().depth = 7;
		}
		else if (toolType == InteractionToolType.Time)
		{
			GameObject instance = NGUITools.AddChild(toolIndicatorGridObject, toolIndicatorPrefab);
			ToolIndicator indicator = instance.GetComponent<ToolIndicator>();

			bool showDays = RecipesController.get.GetRecipe(craftingController.targetTechnology).showTimeInDays;

			// The starting label prints 0, in days or hours according to the target recipe's
			// showTimeInDays.
			indicator.Setup(toolType, string.Format(showDays ? Local.STR["GUI_ConditionIndicator_Time_Days"] : Local.STR["GUI_ConditionIndicator_Time_Hours"], 0));
			toolIndicators.Add(indicator);
			timeIndicator = indicator;
			indicator.gameObject.SetActive(false);
			indicator.GetComponent <UIWidget>().depth = 7;
		}
		else if (toolType == InteractionToolType.Pressure)
		{
			GameObject instance = NGUITools.AddChild(toolIndicatorGridObject, toolIndicatorPrefab);
			ToolIndicator indicator = instance.GetComponent<ToolIndicator>();

			string pressureString = string.Format(Local.STR["GUI_ConditionIndicator_Pressure"], Globals.pressureToolResetValue);
			indicator.Setup(toolType, pressureString);
			toolIndicators.Add(indicator);
			pressureIndicator = indicator;
			indicator.gameObject.SetActive(false);
			indicator.GetComponent <UIWidget>().depth = 7;
		}
		else if (toolType == InteractionToolType.Ion_Source)
		{
			GameObject instance = NGUITools.AddChild(toolIndicatorGridObject, toolIndicatorPrefab);
			ToolIndicator indicator = instance.GetComponent<ToolIndicator>();

			string ionString = string.Format(Local.STR["GUI_ConditionIndicator_Ion"], Globals.ionToolResetValue);
			indicator.Setup(toolType, ionString);
			toolIndicators.Add(indicator);
			ionIndicator = indicator;
			indicator.gameObject.SetActive(false);
			indicator.GetComponent <UIWidget>().depth = 7;
		}

		UpdateIndicatorsBackground();
	}

	/// <summary>
	/// Counts indicators whose own active flag is set, lays out the grid again, and sizes the
	/// background from toolIndicatorBackgroundHeights[count]. For example, active temperature and
	/// pressure indicators give count 2 and the height at index 2.
	/// </summary>
	private void UpdateIndicatorsBackground()
	{
		int count = 0;
		foreach (ToolIndicator indicator in toolIndicators)
		{
			if (indicator.gameObject.activeSelf)
			{
				count++;
			}
		}

		toolIndicatorGridObject.GetComponent<UIGrid>().Reposition();

		if (count > 0)
		{
			toolIndicatorBackgroundObject.SetActive(true);
			toolIndicatorBackgroundObject.GetComponent<UIWidget>().height = toolIndicatorBackgroundHeights[count];

			TweenScale tweenScale = toolIndicatorBackgroundObject.GetComponent<TweenScale>();
			// The scale tween plays forward only if it has not started, so adding more indicators
			// does not restart the grow animation.
			if (!tweenScale.startedPlaying)
			{
				tweenScale.PlayForward();
			}
		}
		else
		{
			toolIndicatorBackgroundObject.SetActive(false);

			TweenScale tweenScale = toolIndicatorBackgroundObject.GetComponent<TweenScale>();
			// Rewinding when nothing is shown lets the tween play again the next time an indicator
			// appears.
			tweenScale.ResetToBeginning();
		}
	}

	/// <summary>
	/// Up to two images go into the single grid. With three or more, the first two go into
	/// DualGrid1 and the rest into DualGrid2; for example, 3 images give 2 and 1. The unused grid
	/// or grids get an empty list so their sprites are hidden.
	/// </summary>
	public void ShowRecipeButtonPopup(string header, string text, List<string> imageNames)
	{
		Sounds.get.PlayPopupOpening();
		recipeGridPopupObject.SetActive(true);

		// Each grid is found by its path under the popup the first time the popup opens, then
		// reused.
		if (recipePopupSingleGrid == null)
		{
			recipePopupSingleGrid = recipeGridPopupObject.transform.FindChild("PopupBackground/SingleGrid").gameObject.GetComponent<UIGrid>();
		}

		if (recipePopupDualGrid1 == null)
		{
			recipePopupDualGrid1 = recipeGridPopupObject.transform.FindChild("PopupBackground/DualGrid1").gameObject.GetComponent<UIGrid>();
		}
		if (recipePopupDualGrid2 == null)
		{
			recipePopupDualGrid2 = recipeGridPopupObject.transform.FindChild("PopupBackground/DualGrid2").gameObject.GetComponent<UIGrid>();
		}

		GameObject itemNameObject = recipeGridPopupObject.transform.FindChild("PopupBackground/ItemName").gameObject;
		itemNameObject.GetComponent<UILabel>().text = header;

		GameObject descriptionObject = recipeGridPopupObject.transform.FindChild("PopupBackground/ItemDescription").gameObject;
		descriptionObject.GetComponent<UILabel>().text = text;

		// With five or more images, DualGrid2 receives more than two; SetGridImages then only logs
		// a warning and leaves that grid's sprites unchanged.
		if (imageNames.Count <= 2)
		{
			SetGridImages(ref recipePopupSingleGrid, imageNames);
			SetGridImages(ref recipePopupDualGrid1, new List<string>());
			SetGridImages(ref recipePopupDualGrid2, new List<string>());
		}
		else
		{
			SetGridImages(ref recipePopupSingleGrid, new List<string>());

			List<string> dual1List = new List<string>();
			List<string> dual2List = new List<string>();
			
			int index = 0;
			foreach (string imageName in imageNames)
			{
				if (index < 2)
				{
					dual1List.Add(imageName);
				}
				else
				{
					dual2List.Add(imageName);
				}

				index++;
			}

			SetGridImages(ref recipePopupDualGrid1, dual1List);
			SetGridImages(ref recipePopupDualGrid2, dual2List);
		}

		// All three grids are laid out again after their sprites change, including the ones that
		// were emptied.
		recipePopupSingleGrid.Reposition();
		recipePopupDualGrid1.Reposition();
		recipePopupDualGrid2.Reposition();
	}

	/// <summary>
	/// Fills the children "Sprite1" and "Sprite2" from at most two names. This method only
	/// deactivates sprites and never reactivates them; turning them back on is left to
	/// EnableGridsImages, which enables whatever gridSpriteObjects lists.
	/// </summary>
	private void SetGridImages(ref UIGrid grid, List<string> images)
	{
		UISprite image1 = grid.gameObject.transform.FindChild("Sprite1").gameObject.GetComponent<UISprite>();
		UISprite image2 = grid.gameObject.transform.FindChild("Sprite2").gameObject.GetComponent<UISprite>();

		if (images.Count == 0)
		{
			image1.gameObject.SetActive(false);
			image2.gameObject.SetActive(false);
		}
		else if (images.Count == 1)
		{
			// A name containing the silhouette marker draws as a black sprite at 0.6 alpha. The
			// marker is removed for the sprite name, but SetAtlas still gets the full marked name.
			if (IsSilhouetteHack(images[0]))
			{
				image1.color = Color.black;
				image1.alpha = 0.6f;
			}
			else
			{
				image1.color = Color.white;
				image1.alpha = 1.0f;
			}
			
			image1.spriteName = ExtractRealName(images[0]);
			SetAtlas(ref image1, images[0]);
			image2.gameObject.SetActive(false);
		}
		else if (images.Count == 2)
		{
			if (IsSilhouetteHack(images[0]))
			{
				image1.color = Color.black;
				image1.alpha = 0.6f;
			}
			else
			{
				image1.color = Color.white;
				image1.alpha = 1.0f;
			}

			image1.spriteName = ExtractRealName(images[0]);
			SetAtlas(ref image1, images[0]);

			if (IsSilhouetteHack(images[1]))
			{
				image2.color = Color.black;
				image2.alpha = 0.6f;
			}
			else
			{
				image2.color = Color.white;
				image2.alpha = 1.0f;
			}

			image2.spriteName = ExtractRealName(images[1]);
			SetAtlas(ref image2, images[1]);
		}
		else
		{
			Debug.LogWarning("too many images!");
		}
	}

	/// <summary>
	/// A plain substring test for the marker; the marker may appear anywhere in the name.
	/// </summary>
	private bool IsSilhouetteHack(string name)
	{
		return name.Contains("__SILHOUETTE__");
	}

	private string ExtractRealName(string name)
	{
		return name.Replace("__SILHOUETTE__", string.Empty);
	}

	/// <summary>
	/// Checks run in order and the first match wins. Names containing "TOOL", "generic_material",
	/// "generic_tool" or "INTERFACE_question_mark" use the reference atlas. All other names,
	/// silhouettes included, are passed to GetMaterialAtlas. A marked tool name such as
	/// "TOOL_x__SILHOUETTE__" therefore matches "TOOL" first and uses the reference atlas.
	/// </summary>
	private void SetAtlas(ref UISprite sprite, string imageName)
	{
		if (imageName.Contains("TOOL"))
		{
			sprite.atlas = AtlasController.get.reference;
		}
		else if (imageName.Contains("generic_material"))
		{
			sprite.atlas = AtlasController.get.reference;
		}
		else if (imageName.Contains("generic_tool"))
		{
			sprite.atlas = AtlasController.get.reference;
		}
		else if (imageName.Contains("SILHOUETTE"))
		{
			sprite.atlas = AtlasController.get.GetMaterialAtlas(imageName);
		}
		else if (imageName.Contains("INTERFACE_question_mark"))
		{
			sprite.atlas = AtlasController.get.reference;
		}
		else
		{
			sprite.atlas = AtlasController.get.GetMaterialAtlas(imageName);
		}
	}

	public void EnableGridsImages()
	{
		foreach (GameObject spriteObject in gridSpriteObjects)
		{
			spriteObject.SetActive(true);
		}
	}

	/// <summary>
	/// Restores the grid sprites before hiding, so the next popup starts with every listed sprite
	/// active.
	/// </summary>
	public void HideRecipePopup()
	{
		EnableGridsImages();

		recipeGridPopupObject.SetActive(false);
	}

	/// <summary>
	/// isMax selects the "TUTORIAL_max" character sprite; otherwise the "TUTORIAL_lily" sprite is
	/// shown.
	/// </summary>
	public void ShowIntermediateStepPopup(string header, string text, bool isMax)
	{
		Sounds.get.PlayPopupOpening();
		intermediateStepPopupObject.SetActive(true);

		UISprite character = intermediateStepPopupObject.transform.FindChild("CharacterLeft").gameObject.GetComponent<UISprite>();
		if (isMax)
		{
			character.spriteName = "TUTORIAL_max";
		}
		else
		{
			character.spriteName = "TUTORIAL_lily";
		}

		GameObject itemNameObject = intermediateStepPopupObject.transform.FindChild("SpeechBox/Header").gameObject;
		itemNameObject.GetComponent<UILabel>().text = header;
		
		GameObject descriptionObject = intermediateStepPopupObject.transform.FindChild("SpeechBox/Description").gameObject;
		descriptionObject.GetComponent<UILabel>().text = text;
	}
	
	public void HideIntermediateStepPopup()
	{
		intermediateStepPopupObject.SetActive(false);
	}
	
	/// <summary>
	/// Does nothing while the tutorial runs; otherwise it records City as the target, which
	/// LeaveScene uses only if the player confirms.
	/// </summary>
	public void ShowLeaveSceneForWorldPopup()
	{
		if (TutorialController.instance.tutorialIsRunning)
		{
			return;
		}

		Sounds.get.PlayPopupOpening();
		leaveScenePopupObject.SetActive(true);
		sceneTarget = LevelLoader.LevelNames.City;

		GameObject textObject = leaveScenePopupObject.transform.FindChild("PopupBackground/Text").gameObject;
		textObject.GetComponent<UILabel>().text = Local.STR["GUI_LeaveSceneWarning_Body_World"];
	}

	/// <summary>
	/// Same as the world popup, but it records RecipeSelection as the target and shows the archive
	/// warning text.
	/// </summary>
	public void ShowLeaveSceneForArchivePopup()
	{
		if (TutorialController.instance.tutorialIsRunning)
		{
			return;
		}

		Sounds.get.PlayPopupOpening();
		leaveScenePopupObject.SetActive(true);
		sceneTarget = LevelLoader.LevelNames.RecipeSelection;

		GameObject textObject = leaveScenePopupObject.transform.FindChild("PopupBackground/Text").gameObject;
		textObject.GetComponent<UILabel>().text = Local.STR["GUI_LeaveSceneWarning_Body_Archive"];
	}
	
	/// <summary>
	/// Loads the target from the most recent leave-scene popup; the popup itself is left active
	/// here.
	/// </summary>
	public void LeaveScene()
	{
		Sounds.get.PlayButtonClick();
		LevelLoader.instance.LoadLevel(sceneTarget);
	}
	
	public void HideLeaveScenePopup()
	{
		Sounds.get.PlayButtonClick();

		leaveScenePopupObject.SetActive(false);
	}

	/// <summary>
	/// Fills the completion popup from the material and its technology data. The description key is
	/// "CompletedTechnology_" plus the material type's name. The sustainability icon is a plus when
	/// the modifier is zero or more and a minus otherwise. Star i is filled while i is below the
	/// star count, so 2 stars give Star_1 and Star_2 filled and Star_3 empty. Counts above 3 fill
	/// all three stars, and counts of 0 or less leave all three empty.
	/// </summary>
	public void ShowCompletedTechnologyPopup(BaseMaterialType technology, int cost)
	{
		Sounds.get.PlayPopupOpening();
		completedTechnologyPopupObject.SetActive(true);

		BaseMaterial baseMaterial = MaterialsController.get.GetMaterial(technology);

		GameObject itemNameObject = completedTechnologyPopupObject.transform.FindChild("PopupBackground/ItemName").gameObject;
		itemNameObject.GetComponent<UILabel>().text = baseMaterial.localizedName;
		
		GameObject descriptionObject = completedTechnologyPopupObject.transform.FindChild("PopupBackground/ItemDescription").gameObject;
		descriptionObject.GetComponent<UILabel>().text = Local.STR["CompletedTechnology_" + baseMaterial.type.ToString()];

		GameObject spriteObject = completedTechnologyPopupObject.transform.FindChild("PopupBackground/ItemImage").gameObject;
		spriteObject.GetComponent<UISprite>().spriteName = baseMaterial.iconName;
		
		GameObject costObject = completedTechnologyPopupObject.transform.FindChild("PopupBackground/Cost/Label").gameObject;
		costObject.GetComponent<UILabel>().text = cost.ToString();


		// Sustainability
		BaseTechnology baseTechnology = TechnologyController.instance.GetBaseTechnologyFromMaterialType(technology);
		VariableRating susRating = baseTechnology.sustainabilityRating;
		string susSpriteName = baseTechnology.sustainabilityModifier >= 0 ? "INTERFACE_plus" : "INTERFACE_minus";

		UISprite[] susSprites = new UISprite[3];
		susSprites[0] = completedTechnologyPopupObject.transform.FindChild("PopupBackground/Properties_BG/Sus_1").gameObject.GetComponent<UISprite>();
		susSprites[1] = completedTechnologyPopupObject.transform.FindChild("PopupBackground/Properties_BG/Sus_2").gameObject.GetComponent<UISprite>();
		susSprites[2] = completedTechnologyPopupObject.transform.FindChild("PopupBackground/Properties_BG/Sus_3").gameObject.GetComponent<UISprite>();

		SetVariableRating(susRating, susSpriteName, susSprites);


		// Score
		int stars = ScoreController.get.ConvertExpenseToNumStars(technology, cost);
		
		UISprite[] starSprites = new UISprite[3];
		starSprites[0] = completedTechnologyPopupObject.transform.FindChild("PopupBackground/Properties_BG/Star_1").gameObject.GetComponent<UISprite>();
		starSprites[1] = completedTechnologyPopupObject.transform.FindChild("PopupBackground/Properties_BG/Star_2").gameObject.GetComponent<UISprite>();
		starSprites[2] = completedTechnologyPopupObject.transform.FindChild("PopupBackground/Properties_BG/Star_3").gameObject.GetComponent<UISprite>();

		for (int i = 0; i < 3; i++)
		{
			starSprites[i].spriteName = (i < stars ? "INTERFACE_star" : "INTERFACE_star_empty");
		}
	}

	/// <summary>
	/// Shows 3, 2 or 1 icons for ratings Three, Two and One; any other rating hides all three.
	/// </summary>
	private void SetVariableRating(VariableRating rating, string spriteName, UISprite[] sprites)
	{
		if (rating == VariableRating.Three)
		{
			SetSprite(ref sprites[0], true, spriteName);
			SetSprite(ref sprites[1], true, spriteName);
			SetSprite(ref sprites[2], true, spriteName);
		}
		else if (rating == VariableRating.Two)
		{
			SetSprite(ref sprites[0], true, spriteName);
			SetSprite(ref sprites[1], true, spriteName);
			SetSprite(ref sprites[2], false, spriteName);
		}
		else if (rating == VariableRating.One)
		{
			SetSprite(ref sprites[0], true, spriteName);
			SetSprite(ref sprites[1], false, spriteName);
			SetSprite(ref sprites[2], false, spriteName);
		}
		else
		{
			SetSprite(ref sprites[0], false, spriteName);
			SetSprite(ref sprites[1], false, spriteName);
			SetSprite(ref sprites[2], false, spriteName);
		}
	}

	/// <summary>
	/// Hides a sprite by setting its alpha to 0 instead of deactivating it, so the object stays
	/// active; hidden sprites still receive the sprite name.
	/// </summary>
	private void SetSprite(ref UISprite sprite, bool visible, string spriteName)
	{
		sprite.alpha = visible ? 1 : 0;
		sprite.spriteName = spriteName;
	}

	/// <summary>
	/// The add button shows only while the recipe still lacks a tool; the empty slot is always
	/// hidden here.
	/// </summary>
	public void ShowToolShopButton()
	{
		// Only show the button if we still need to find tools
		toolInventoryAddButtonObject.SetActive(!craftingController.HasAllToolsForRecipe());
		toolInventoryEmptySlotObject.SetActive(false);

		UpdateToolsGrid();
	}

	public void ShowEmptyToolSlot()
	{
		toolInventoryAddButtonObject.SetActive(false);
		toolInventoryEmptySlotObject.SetActive(true);
		
		UpdateToolsGrid();
	}

	/// <summary>
	/// The add button also stays hidden while the tool shop is open, not only once every tool is
	/// present.
	/// </summary>
	public void HideToolInteractions()
	{
		bool show = true;
		if (shopGUI.showingShop && shopGUI.shopType == ShopGUI.ShopType.Tools)
		{
			show = false;
		}

		toolInventoryAddButtonObject.SetActive(show && !craftingController.HasAllToolsForRecipe());
		toolInventoryEmptySlotObject.SetActive(false);
		
		UpdateToolsGrid();
	}

	/// <summary>
	/// Requires the add button's parent to carry a UIGrid; this grid is laid out at once, while the
	/// material grid only sets repositionNow.
	/// </summary>
	private void UpdateToolsGrid()
	{
		toolInventoryAddButtonObject.transform.parent.gameObject.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// The add button shows only while material slots remain and the materials shop is closed.
	/// </summary>
	public void ShowMaterialShopButton()
	{
		// Only show the button if we still need to find materials
		bool show = !craftingController.MaterialsSlotsFull();
		bool shopping = (shopGUI.showingShop && shopGUI.shopType == ShopGUI.ShopType.Materials);
		materialInventoryAddButtonObject.SetActive(show && !shopping);
		materialInventoryEmptySlotObject.SetActive(false);
		
		UpdateMaterialsGrid();
	}
	
	/// <summary>
	/// The add button is always hidden here. The empty slot's final state is set by
	/// UpdateMaterialsGrid, which runs last in this method and again every frame.
	/// </summary>
	public void ShowEmptyMaterialSlot()
	{
		bool show = !craftingController.MaterialsSlotsFull();
		materialInventoryAddButtonObject.SetActive(false);
		materialInventoryEmptySlotObject.SetActive(show);

		UpdateMaterialsGrid();
	}

	/// <summary>
	/// Unlike ShowMaterialShopButton, this also hides the add button when the slots are full, and
	/// always hides the empty slot.
	/// </summary>
	public void HideMaterialInteractions()
	{
		bool show = true;
		if (shopGUI.showingShop && shopGUI.shopType == ShopGUI.ShopType.Materials)
		{
			show = false;
		}

		if (craftingController.MaterialsSlotsFull())
		{
			show = false;
		}

		materialInventoryAddButtonObject.SetActive(show);
		materialInventoryEmptySlotObject.SetActive(false);

		UpdateMaterialsGrid();
	}

	/// <summary>
	/// The empty slot shows only while dragDropRoot has a child, no transform under it has a name
	/// containing "Tool", and material slots remain. GetComponentsInChildren also returns
	/// dragDropRoot's own transform, so its name takes part in the "Tool" test.
	/// </summary>
	public void UpdateMaterialsGrid()
	{
		// If there is something being dragged
		bool show = dragDropRoot.transform.childCount > 0;

		Transform[] childrenOfDragDrop = dragDropRoot.GetComponentsInChildren<Transform>();
		bool includesTool = false;
		foreach (Transform child in childrenOfDragDrop)
		{
			if (child.gameObject.name.Contains("Tool"))
			{
				includesTool = true;
			}
		}

		show = show && !includesTool;

		bool slotsNotFull = !craftingController.MaterialsSlotsFull();
		materialInventoryEmptySlotObject.SetActive(show && slotsNotFull);
		
		int materialCount = craftingController.GetInventoryMaterialsCount();
		for (int i = 0; i < inventoryBackgroundObjects.Length; i++)
		{
			inventoryBackgroundObjects[i].SetActive(i < materialCount);
		}

		// Setting repositionNow asks the grid to lay itself out again on its next update, instead
		// of doing it immediately.
		materialInventoryAddButtonObject.transform.parent.gameObject.GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// Switches to the list view and hides the single-achievement view; the buttons are built only
	/// on the first opening.
	/// </summary>
	public void ShowAchievementsPanel()
	{
		achievementsPanelObject.SetActive(true);
		achievementOverviewObject.SetActive(false);
		achievementsOverviewObject.SetActive(true);

		// only spawn the GUI once!
		if (!spawnedAchievements)
		{
			spawnedAchievements = true;
			SpawnAchievements();
		}
	}

	public void HideAchievementsPanel()
	{
		achievementsPanelObject.SetActive(false);
	}

	/// <summary>
	/// Adds one button per entry in AchievementsEditor.instance.achievements, passing this
	/// component to each, then lays out the grid once.
	/// </summary>
	private void SpawnAchievements()
	{
		foreach (AchievementData achievement in AchievementsEditor.instance.achievements)
		{
			GameObject spawningObject = NGUITools.AddChild(achievementsOverviewGrid.gameObject, achievementButtonPrefab);
			AchievementButton button = spawningObject.GetComponent<AchievementButton>();
			button.Setup(achievement, this);
		}
		
		achievementsOverviewGrid.Reposition();
	}

	/// <summary>
	/// The locked overlay shows when the achievement is not unlocked. Name and description come
	/// from their localization keys, and the points show with a leading "+", so 10 becomes "+10".
	/// </summary>
	public void ShowSpecificAchievement(AchievementData data)
	{
		achievementsPanelObject.SetActive(true);
		achievementsOverviewObject.SetActive(false);
		achievementOverviewObject.SetActive(true);

		bool hasUnlocked = AchievementsController.instance.HasUnlocked(data);

		achievementOverviewObject.transform.FindChild("LockedAchievementSprite").gameObject.SetActive(!hasUnlocked);
		achievementOverviewObject.transform.FindChild("Header").GetComponent<UILabel>().text = Local.STR[data.nameLookup];
		achievementOverviewObject.transform.FindChild("Text").GetComponent<UILabel>().text = Local.STR[data.descriptionLookup];
		achievementOverviewObject.transform.FindChild("AchievementSprite").GetComponent<UISprite>().spriteName = data.imageName;
		achievementOverviewObject.transform.FindChild("PointsLabel").GetComponent<UILabel>().text = "+" + data.pointsGain;
	}

	/// <summary>
	/// If the single-achievement view is open, this returns to the list. Otherwise it closes the
	/// panel, then rewinds and restarts the alpha and position tweens of BlackBackground and
	/// PopupBackground so each starts again from its beginning.
	/// </summary>
	public void AchievementsReturnButton()
	{
		bool backToOverview = achievementOverviewObject.activeSelf;
		if (backToOverview)
		{
			ShowAchievementsPanel();
		}
		else
		{
			HideAchievementsPanel();

			TweenAlpha alphaTween = achievementsPanelObject.transform.FindChild("BlackBackground").GetComponent<TweenAlpha>();
			alphaTween.ResetToBeginning();
			alphaTween.PlayForward();

			alphaTween = achievementsPanelObject.transform.FindChild("PopupBackground").GetComponent<TweenAlpha>();
			alphaTween.ResetToBeginning();
			alphaTween.PlayForward();

			TweenPosition positionTween = achievementsPanelObject.transform.FindChild("PopupBackground").GetComponent<TweenPosition>();
			positionTween.ResetToBeginning();
			positionTween.PlayForward();
		}
	}
	
	public void ShowCraftingSlotDropIndicator()
	{
		craftingSlotDropIndicatorObject.SetActive(true);
	}
	
	public void HideCraftingSlotDropIndicator()
	{
		craftingSlotDropIndicatorObject.SetActive(false);
	}
}
