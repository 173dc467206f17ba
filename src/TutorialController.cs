/*
 * Drives a numbered, scene-aware tutorial: it stores the current step index in PlayerPrefs, and
 * each time it is poked or advanced it activates the matching Tutorial_N child under the scene's
 * TutorialsPanel. CheckTutorial picks one of three per-scene checks by the loaded scene name. Each
 * check shows the step for the current index and, for some steps, fades its sprites in and moves
 * an IndicatorBox over a target widget by projecting through screen space. When the target widget
 * is built later, a coroutine polls every frame until it exists. The index is shared by all
 * scenes, and arriving in a new scene moves the boundary steps forward (4 to 5, 6 to 7).
 */
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;
using System.Linq;

/// <summary>
/// Persistent singleton that survives scene loads, so one index and one cached panel reference
/// carry across the City, RecipeSelection and Crafting scenes.
/// </summary>
public class TutorialController : MonoBehaviour
{
	private const string TUTORIAL_PREFS_KEY = "TutorialIndex";
	/// <summary>
	/// Highest step that still counts as running; any index above it, or 0, means no tutorial is
	/// active.
	/// </summary>
	private const int MAX_TUTORIAL_INDEX = 26;

	protected static TutorialController _instance;

	private bool wasSetup;
	private bool disableTutorial;
	private GameObject[] skipTutorialObjects = new GameObject[] { };
	private bool _craftingOnlyTutorial = false;
	/// <summary>
	/// Cache for the scene's TutorialsPanel; it is filled lazily by the tutorialPanelObject getter.
	/// </summary>
	private GameObject _tutorialPanelObject;

	public static TutorialController instance
	{
		get
		{
			// Resolution order: the cached reference, then any instance already in the scene, then
			// a fresh copy of the prefab from Resources.
			if (_instance == null)
			{
				_instance = (TutorialController) FindObjectOfType(typeof (TutorialController));

				if (_instance == null)
				{
					_instance =
						(TutorialController) Instantiate(Resources.Load("Stimulate/Instantiated/TutorialController",
						                                                 typeof (TutorialController)));
					// Init runs only for the freshly instantiated copy, where _instance already
					// points at it, so that copy is kept and marked DontDestroyOnLoad.
					_instance.Init();
				}
			}

			return _instance;
		}
	}

	GameObject currentTutorialObject;
	
	protected void Init()
	{
		// Any other copy that calls Init is destroyed, which keeps a single controller across
		// scenes.
		if (this != instance)
		{
			Destroy(gameObject);
		}

		// wasSetup makes DontDestroyOnLoad run once per object, even if Init is called again.
		if (!wasSetup)
		{
			wasSetup = true;

			DontDestroyOnLoad(gameObject);
		}
	}

	public bool tutorialIsRunning
	{
		// Inclusive range 1..26; for example, advancing from 26 to 27 makes this false without
		// clearing the key.
		get { return tutorialIndex > 0 && tutorialIndex <= MAX_TUTORIAL_INDEX; }
	}

	public bool craftingOnlyTutorial
	{
		get { return _craftingOnlyTutorial; }
		set { _craftingOnlyTutorial = value; }
	}

	public int tutorialIndex
	{
		get
		{
			// With no stored key the index reads as 0, meaning no tutorial, so a fresh install
			// starts with the tutorial off.
			if (PlayerPrefs.HasKey(TUTORIAL_PREFS_KEY))
			{
				return PlayerPrefs.GetInt(TUTORIAL_PREFS_KEY);
			}

			return 0;
		}

		// Writes straight to PlayerPrefs, so the step survives scene changes and restarts; every
		// ++ on the property is a read followed by a write.
		set { PlayerPrefs.SetInt(TUTORIAL_PREFS_KEY, value); }
	}

	GameObject tutorialPanelObject
	{
		get
		{
			// Searches the active scene by name only when the cache is empty, so clearing it
			// forces a fresh lookup.
			if (_tutorialPanelObject == null)
			{
				_tutorialPanelObject = GameObject.Find("TutorialsPanel");
			}

			return _tutorialPanelObject;
		}
		set { _tutorialPanelObject = value; }
	}

	float widthFactor
	{
		get { return Screen.width / 768; }
	}

	float heightFactor
	{
		// Ratio of the screen height to a 1024-pixel reference height, e.g. a 2048-pixel-tall
		// screen gives 2.0.
		get { return Screen.height / 1024f; }
	}

	/// <summary>
	/// Entry point to call after a scene loads: it reshows the skip controls in tutorial scenes
	/// while a tutorial runs, then shows the step for the current index.
	/// </summary>
	public void Poke()
	{
		if (IsPossibleTutorialLevel())
		{
			if (tutorialIsRunning)
			{
				EnableSkipTutorialObjects();
			}
		}

		// Drops the panel reference held from the previous scene, so CheckTutorial finds the
		// TutorialsPanel in the scene now loaded.
		tutorialPanelObject = null;

		CheckTutorial();
	}

	/// <summary>
	/// Sets the index and shows the skip controls but does not call CheckTutorial, so Tutorial_1
	/// appears only on the next Poke or step change.
	/// </summary>
	public void StartTutorial()
	{
		tutorialIndex = 1;
		craftingOnlyTutorial = false;
		EnableSkipTutorialObjects();
	}

	public void StartCraftingOnlyTutorial()
	{
		// Enters at step 7, skipping the City and RecipeSelection steps 1–6; step 7 is displayed
		// only by CheckCraftingTutorial, so it shows once the Crafting scene is poked.
		instance.tutorialIndex = 7;
		instance.craftingOnlyTutorial = true;

		Debug.Log("CRAFTING ONLY TUTORIAL");
	}

	public void ClearTutorial()
	{
		// Index 0 makes tutorialIsRunning false, and every per-scene check then matches no step.
		tutorialIndex = 0;

		// hide current tutorial object
		if (currentTutorialObject != null)
		{
			currentTutorialObject.SetActive(false);
		}

		craftingOnlyTutorial = false;
		DisableSkipTutorialObjects();
	}

	public void HideCurrentStep()
	{
		if (currentTutorialObject != null)
		{
			currentTutorialObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the visible step, bumps the stored index and redraws. For example, at 2 in City it
	/// shows Tutorial_3. At 4 in City the new index 5 matches nothing there, so no step appears
	/// until RecipeSelection is poked.
	/// </summary>
	public void MoveToNextTutorialSimple()
	{
		// hide current tutorial object
		if (currentTutorialObject != null)
		{
			currentTutorialObject.SetActive(false);
		}

		tutorialIndex++;

		CheckTutorial();
	}

	void CheckTutorial()
	{
		// disableTutorial is never set in this class; when true, the stored index is reset so no
		// step shows.
		if (disableTutorial)
		{
			Debug.LogWarning("Tutorials disabled!");
			tutorialIndex = 0;
			return;
		}

		// Scenes other than these three show nothing, and the index is left unchanged.
		switch (Application.loadedLevelName)
		{
			case "City":
				CheckCityTutorial();
				break;
			case "RecipeSelection":
				CheckRecipeSelectionTutorial();
				break;
			case "Crafting":
				CheckCraftingTutorial();
				break;
		}
	}

	/// <summary>
	/// Each index is tested with separate ifs rather than else-if; only the steps that live in City
	/// (1–4, 24, 25) have a branch here.
	/// </summary>
	void CheckCityTutorial()
	{
		if (tutorialIndex == 1)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_1").gameObject;
			currentTutorialObject.SetActive(true);

			// Step 1 appears at once and fades in; steps 2 and 3 wait the delay, then appear at
			// full opacity.
			ShowWithDelayAndFade(0f, Globals.tutorialFadeInTime);
		}

		if (tutorialIndex == 2)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_2").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, 0f);

			// Runs after SetActive, because the placement looks up IndicatorBox under the
			// now-current step object.
			SetupTutorialTwoSpecifics();
		}

		if (tutorialIndex == 3)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_3").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, 0f);
		}

		if (tutorialIndex == 4)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_4").gameObject;
			currentTutorialObject.SetActive(true);

			SetupTutorialFourSpecifics();
		}

		if (tutorialIndex == 24)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_24").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, Globals.tutorialFadeInTime);
		}

		if (tutorialIndex == 25)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_25").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, 0f);
		}
	}

	void CheckRecipeSelectionTutorial()
	{
		// Arriving here at step 4 (the City step pointing at the crafting button) advances to 5;
		// the next if then matches, so Tutorial_5 shows in the same call.
		if (tutorialIndex == 4)
		{
			tutorialIndex = 5;
		}

		if (tutorialIndex == 5)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_5").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, Globals.tutorialFadeInTime);
		}

		if (tutorialIndex == 6)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_6").gameObject;
			currentTutorialObject.SetActive(true);

			SetupTutorialSixSpecifics();
		}
	}

	/// <summary>
	/// Same carry-over as RecipeSelection: index 6 becomes 7 and falls into the step 7 branch.
	/// Steps 7–23 belong to this scene.
	/// </summary>
	void CheckCraftingTutorial()
	{
		if (tutorialIndex == 6)
		{
			tutorialIndex = 7;
		}

		if (tutorialIndex == 7)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_7").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, Globals.tutorialFadeInTime);
		}

		if (tutorialIndex == 8)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_8").gameObject;
			currentTutorialObject.SetActive(true);

			SetupTutorialEightSpecifics();
		}

		if (tutorialIndex == 9)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_9").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, 0f);
		}

		if (tutorialIndex == 10)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_10").gameObject;
			currentTutorialObject.SetActive(true);
		}

		if (tutorialIndex == 11)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_11").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, Globals.tutorialFadeInTime);
		}

		if (tutorialIndex == 12)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_12").gameObject;
			currentTutorialObject.SetActive(true);
		}

		if (tutorialIndex == 13)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_13").gameObject;
			currentTutorialObject.SetActive(true);
		}

		if (tutorialIndex == 14)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_14").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, Globals.tutorialFadeInTime);

			// setup the tutorial
			SetupTutorialFourteenSpecifics();
		}

		if (tutorialIndex == 15)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_15").gameObject;
			currentTutorialObject.SetActive(true);

			// Step 15 reuses the step 14 placement, pointing its indicator at the same recipe grid
			// object.
			SetupTutorialFourteenSpecifics();
		}

		if (tutorialIndex == 16)
		{
			// do nothing, wait until special case is ready
		}

		if (tutorialIndex == 17)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_17").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, 0f);

			SetupTutorialSeventeenSpecifics();
		}

		if (tutorialIndex == 18)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_18").gameObject;
			currentTutorialObject.SetActive(true);

			SetupTutorialEighteenSpecifics();
		}

		if (tutorialIndex == 19)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_19").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, Globals.tutorialFadeInTime);
		}

		if (tutorialIndex == 19)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_19").gameObject;
			currentTutorialObject.SetActive(true);
		}

		if (tutorialIndex == 20)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_20").gameObject;
			currentTutorialObject.SetActive(true);
		}

		if (tutorialIndex == 21)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_21").gameObject;
			currentTutorialObject.SetActive(true);

			ShowWithDelayAndFade(Globals.tutorialShowDelayTime, Globals.tutorialFadeInTime);

			SetupTutorialTwentyOneSpecifics();
		}

		if (tutorialIndex == 22)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_22").gameObject;
			currentTutorialObject.SetActive(true);

			// Step 22 reuses the step 21 coroutine, which reads tutorialIndex to choose the
			// AddButton child as its target.
			SetupTutorialTwentyOneSpecifics();
		}

		if (tutorialIndex == 23)
		{
			currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_23").gameObject;
			currentTutorialObject.SetActive(true);
		}
	}

	/// <summary>
	/// Needs a Habitant in the scene. The indicator is placed in GUI-camera space at the habitant's
	/// on-screen spot, lowered by half the indicator's height.
	/// </summary>
	void SetupTutorialTwoSpecifics()
	{
		Camera mainCam = Camera.main;
		Camera guiCam = NGUITools.FindCameraForLayer(LayerDefinitions.GUI_LAYER);

		// get habitant position
		Habitant habitant = FindObjectOfType(typeof (Habitant)) as Habitant;
		Vector3 newWorldHabitantPos = habitant.gameObject.transform.position;

		// get indicator
		GameObject indicatorObject = currentTutorialObject.transform.FindChild("IndicatorBox").gameObject;
		UIWidget indicatorWidget = indicatorObject.GetComponent<UIWidget>();

		// calculate new pos for indicator from habitant position from main cam to GUI cam
		Vector3 newWorldPos = GetWorldPositionFromCameraToCamera(mainCam, guiCam, newWorldHabitantPos,
		                                                         new Vector3(0f, -indicatorWidget.height / 2f, 0f));

		// move indicator to newly calculated position
		indicatorObject.transform.position = newWorldPos;
	}

	void SetupTutorialFourSpecifics()
	{
		// The button and the indicator both live under the GUI camera, so the same camera is
		// passed twice and only the pixel offset moves the indicator.
		Camera cam = NGUITools.FindCameraForLayer(LayerDefinitions.GUI_LAYER);

		// get indicator
		GameObject indicator = currentTutorialObject.transform.FindChild("IndicatorBox").gameObject;

		// get craft button
		GameObject craftButton = GameObject.Find("CraftingButton");

		UIWidget indicatorWidget = indicator.GetComponent<UIWidget>();

		// move indicator
		Vector3 newWorldPos = GetWorldPositionFromCameraToCamera(cam, cam, craftButton.transform.position,
		                                                         new Vector3(0f, indicatorWidget.height / 2f, 0f));
		indicator.transform.position = newWorldPos;
	}

	void SetupTutorialSixSpecifics()
	{
		StartCoroutine("DoTutorialSixIndicatorPlacement");
	}

	IEnumerator DoTutorialSixIndicatorPlacement()
	{
		RecipeSelectionGUI gui = GameObject.Find("RecipeSelectionGUI").GetComponent<RecipeSelectionGUI>();

		// The level button is created by RecipeSelectionGUI after this step starts; yield return 0
		// resumes next frame until it exists.
		while (gui.tutorialLevelButton == null)
		{
			yield return 0;
		}

		// get indicator
		Camera cam = NGUITools.FindCameraForLayer(LayerDefinitions.GUI_LAYER);
		GameObject indicator = currentTutorialObject.transform.FindChild("IndicatorBox").gameObject;
		UIWidget indicatorWidget = indicator.GetComponent<UIWidget>();

		Vector3 newWorldPos = GetWorldPositionFromCameraToCamera(cam, cam, gui.tutorialLevelButton.transform.position,
																 new Vector3(0f, -indicatorWidget.height / 2f, 0f));
		indicator.transform.position = newWorldPos;

		// hide continue button, since we want it to continue upon clicking this level button
		currentTutorialObject.transform.FindChild("SpeechBubble/ContinueButton").gameObject.SetActive(false);
	}

	void SetupTutorialEightSpecifics()
	{
		StartCoroutine("DoTutorialEightIndicatorPlacement");
	}

	IEnumerator DoTutorialEightIndicatorPlacement()
	{
		CraftingController controller = GameObject.Find("CraftingController").GetComponent<CraftingController>();

		// Waits for CraftingController to build the recipe grid target before reading its
		// position.
		while (controller.tutorialRecipeGridObject == null)
		{
			yield return 0;
		}

		// get indicator
		Camera cam = NGUITools.FindCameraForLayer(LayerDefinitions.GUI_LAYER);
		GameObject indicator = currentTutorialObject.transform.FindChild("IndicatorBox").gameObject;
		UIWidget indicatorWidget = indicator.GetComponent<UIWidget>();

		// move indicator
		Vector3 newWorldPos = GetWorldPositionFromCameraToCamera(cam, cam, controller.tutorialRecipeGridObject.transform.position,
																 new Vector3(indicatorWidget.width / 2f, 0f, 0f));
		indicator.transform.position = newWorldPos;
	}

	void SetupTutorialFourteenSpecifics()
	{
		StartCoroutine("DoTutorialFourteenIndicatorPlacement");
	}

	IEnumerator DoTutorialFourteenIndicatorPlacement()
	{
		CraftingController controller = GameObject.Find("CraftingController").GetComponent<CraftingController>();

		while (controller.tutorialRecipeGridObject == null)
		{
			yield return 0;
		}

		// get indicator
		Camera cam = NGUITools.FindCameraForLayer(LayerDefinitions.GUI_LAYER);
		GameObject indicator = currentTutorialObject.transform.FindChild("IndicatorBox").gameObject;
		UIWidget indicatorWidget = indicator.GetComponent<UIWidget>();

		// move indicator to recipe grid
		Vector3 newWorldPos = GetWorldPositionFromCameraToCamera(cam, cam, controller.tutorialRecipeGridObject.transform.position,
																 new Vector3(indicatorWidget.width / 2f, 0f, 0f));
		indicator.transform.position = newWorldPos;
	}

	/// <summary>
	/// Public because step 16 is triggered from outside the index-driven flow; it does not change
	/// tutorialIndex.
	/// </summary>
	public void ShowTutorialSixteen()
	{
		currentTutorialObject = tutorialPanelObject.transform.FindChild("Tutorial_16").gameObject;
		currentTutorialObject.SetActive(true);

		SetupTutorialSixteenSpecifics();
	}

	void SetupTutorialSixteenSpecifics()
	{
		StartCoroutine("DoTutorialSixteenIndicatorPlacement");
	}

	IEnumerator DoTutorialSixteenIndicatorPlacement()
	{
		CraftingController controller = GameObject.Find("CraftingController").GetComponent<CraftingController>();

		// Polls the third recipe grid object rather than tutorialRecipeGridObject.
		while (controller.tutorialRecipeGridObjectThree == null)
		{
			yield return 0;
		}

		// get indicator
		Camera cam = NGUITools.FindCameraForLayer(LayerDefinitions.GUI_LAYER);
		GameObject indicator = currentTutorialObject.transform.FindChild("IndicatorBox").gameObject;
		UIWidget indicatorWidget = indicator.GetComponent<UIWidget>();

		// move indicator to recipe grid
		Vector3 newWorldPos = GetWorldPositionFromCameraToCamera(cam, cam, controller.tutorialRecipeGridObjectThree.transform.position,
																 new Vector3(indicatorWidget.width / 2f, 0f, 0f));
		indicator.transform.position = newWorldPos;
	}

	void SetupTutorialSeventeenSpecifics()
	{
		// get close button and indicator
		GameObject closeButton = GameObject.Find("UI Root").transform.FindChild("RecipePopupPanel/PopupBackground/CloseButton").gameObject;
		Camera cam = NGUITools.FindCameraForLayer(LayerDefinitions.GUI_LAYER);
		GameObject indicator = currentTutorialObject.transform.FindChild("IndicatorBox").gameObject;
		UIWidget indicatorWidget = indicator.GetComponent<UIWidget>();

		// move indicator
		Vector3 newWorldPos = GetWorldPositionFromCameraToCamera(cam, cam, closeButton.transform.position,
																 new Vector3(0f, -indicatorWidget.height / 2f, 0f));
		indicator.transform.position = newWorldPos;
	}

	void SetupTutorialEighteenSpecifics()
	{
		// get shop button and indicator
		GameObject shopButton = GameObject.Find("UI Root").transform.FindChild("ToolsContainer/ToolsGrid/z_ToolsShopButton").gameObject;
		
		Camera cam = NGUITools.FindCameraForLayer(LayerDefinitions.GUI_LAYER);
		GameObject indicator = currentTutorialObject.transform.FindChild("IndicatorBox").gameObject;
		UIWidget indicatorWidget = indicator.GetComponent<UIWidget>();

		// move indicator
		Vector3 newWorldPos = GetWorldPositionFromCameraToCamera(cam, cam, shopButton.transform.position,
																 new Vector3(0f, indicatorWidget.height / 2f, 0f));
		indicator.transform.position = newWorldPos;
	}

	void SetupTutorialTwentyOneSpecifics()
	{
		StartCoroutine("DoTutorialTwentyOneIndicatorPlacement");
	}

	IEnumerator DoTutorialTwentyOneIndicatorPlacement()
	{
		// Shared by steps 21 and 22; the target chosen depends on tutorialIndex when the coroutine
		// reaches the lookup.
		CraftingController controller = GameObject.Find("CraftingController").GetComponent<CraftingController>();

		while (controller.timeToolObject == null)
		{
			yield return 0;
		}

		// One more frame passes after timeToolObject appears, before its position is read.
		yield return 0;

		// get indicator
		Camera cam = NGUITools.FindCameraForLayer(LayerDefinitions.GUI_LAYER);
		
		GameObject indicator = currentTutorialObject.transform.FindChild("IndicatorBox").gameObject;
		UIWidget indicatorWidget = indicator.GetComponent<UIWidget>();

		float offset = 0f;

		GameObject targetObject = controller.timeToolObject;

		if (tutorialIndex == 22)
		{
			targetObject = controller.timeToolObject.transform.FindChild("Active/AddButton").gameObject;
		}

		// move indicator
		Vector3 newWorldPos = GetWorldPositionFromCameraToCamera(cam, cam, targetObject.transform.position,
																 new Vector3(indicatorWidget.height / 2f + offset, 0f, 0f));
		indicator.transform.position = newWorldPos;

		// hide until the wet clay brick is ready
		while (!controller.wetClayBrickReady)
		{
			indicator.SetActive(false);
			yield return 0;
		}

		indicator.SetActive(true);
	}

	/**
	 * Returns newly calculated position to be used from object located at origin(position) to be visible onDestination.
	 * (Works across multiple cameras)  */
	Vector3 GetWorldPositionFromCameraToCamera(Camera origin, Camera destination, Vector3 position)
	{
		// Convenience overload with no pixel offset.
		return GetWorldPositionFromCameraToCamera(origin, destination, position, Vector3.zero);
	}

	Vector3 GetWorldPositionFromCameraToCamera(Camera origin, Camera destination, Vector3 position, Vector3 screenOffset)
	{
		// Projects to pixels (z holds the depth in front of the origin camera), applies the offset
		// in pixels, then unprojects at that same depth through the destination camera. For
		// example, an offset of (0, -50, 0) lands 50 pixels below the target on screen.
		Vector3 newScreenPos = origin.WorldToScreenPoint(position);
		newScreenPos += screenOffset;

		// re-calc new world pos from the destination cam
		return destination.ScreenToWorldPoint(newScreenPos);
	}		

	void ShowWithDelayAndFade(float delayTime, float fadeTime)
	{
		// Collects the sprites of the named children SpeechBubble, Lily, Max and IndicatorBox;
		// children that are missing are skipped, so the list can hold zero to four sprites.
		var uiSprites = new List<UISprite>();

		var speechBubble = currentTutorialObject.transform.FindChild("SpeechBubble");

		if (speechBubble != null)
		{
			uiSprites.Add(speechBubble.gameObject.GetComponent<UISprite>());
		}

		var lily = currentTutorialObject.transform.FindChild("Lily");

		if (lily != null)
		{
			uiSprites.Add(lily.gameObject.GetComponent<UISprite>());
		}

		var max = currentTutorialObject.transform.FindChild("Max");

		if (max != null)
		{
			uiSprites.Add(max.gameObject.GetComponent<UISprite>());
		}

		var indicatorBox = currentTutorialObject.transform.FindChild("IndicatorBox");

		if (indicatorBox != null)
		{
			uiSprites.Add(indicatorBox.gameObject.GetComponent<UISprite>());
		}

		StartCoroutine(DoShowWithDelayAndFade(uiSprites, delayTime, fadeTime));
	}

	IEnumerator DoShowWithDelayAndFade(List<UISprite> sprites, float delayTime, float fadeTime)
	{
		// Alpha is zeroed before the delay so the step is invisible while waiting, even though it
		// is already active.
		SetAlphaOnSpriteList(sprites, 0f);

		yield return new WaitForSeconds(delayTime);

		float startTime = Time.time;
		float elapsed;

		do
		{
			elapsed = Time.time - startTime;

			// Linear fade: with fadeTime 0.5, an elapsed time of 0.25 gives alpha 0.5; the
			// do-while runs at least one frame.
			float alpha = Mathf.Lerp(0, 1f, (elapsed / fadeTime));
			SetAlphaOnSpriteList(sprites, alpha);

			yield return 0;
		} while (elapsed < fadeTime);

		// Forces full opacity at the end, whatever the last frame's alpha was.
		SetAlphaOnSpriteList(sprites, 1f);
	}

	void SetAlphaOnSpriteList(List<UISprite> sprites, float alpha)
	{
		foreach (UISprite sprite in sprites)
		{
			sprite.alpha = alpha;
		}
	}

	void GetSkipTutorialObjects()
	{
		// Outside the three tutorial scenes the array is emptied, so the enable and disable loops
		// do nothing.
		if (!IsPossibleTutorialLevel())
		{
			skipTutorialObjects = new GameObject[] { };
			return;
		}

		skipTutorialObjects = new GameObject[2];
		// Looked up fresh on every enable and disable from the current panel, so an array left
		// over from another scene is never reused.
		skipTutorialObjects[0] = tutorialPanelObject.transform.FindChild("SkipButton").gameObject;
		skipTutorialObjects[1] = tutorialPanelObject.transform.FindChild("SkipLabel").gameObject;
	}

	void EnableSkipTutorialObjects()
	{
		GetSkipTutorialObjects();

		foreach (var go in skipTutorialObjects)
		{
			go.SetActive(true);
		}
	}

	void DisableSkipTutorialObjects()
	{
		GetSkipTutorialObjects();

		foreach (var go in skipTutorialObjects)
		{
			go.SetActive(false);
		}
	}

	bool IsPossibleTutorialLevel()
	{
		// The same three scene names that CheckTutorial handles.
		return Application.loadedLevelName == "City" || Application.loadedLevelName == "Crafting" ||
		       Application.loadedLevelName == "RecipeSelection";
	}
}
