/*
 * Drives the main menu. On start it may switch desktop players to a fullscreen resolution, shows
 * or hides the quit, continue and era-select buttons from the save state, and opens the language
 * panel the first time. Button handlers load the new-game, continue or era-select scenes through
 * LevelLoader, and show a confirmation prompt first when IsNewGame returns false. Credits,
 * achievements and language panels are toggled here. Achievement and language buttons are spawned
 * when their panel first opens, and flags keep them from being built twice. Every frame, and after
 * a language change, each LocalizeLabel's text is rewritten from Local.STR.
 */
using UnityEngine;

public class MainMenuGUI : MonoBehaviour {
	
	public UIButton startButton = null;
	
	public UIButton continueButton = null;
	
	public UIButton quitButton = null;
	
	public GameObject newGamePromptObject = null;
	
	public GameObject selectEraButton = null;
	
	public GameObject localizationPanel = null;
	public UIGrid localizationGrid = null;
	public GameObject localizationButtonPrefab = null;
	
	public GameObject creditsPanelObject = null;
	
	public GameObject leftButton = null;
	
	public GameObject rightButton = null;
	
	/// <summary>
	/// Pages of the credits panel; UpdateCreditsPage keeps exactly one of them active, the one at
	/// creditsIndex.
	/// </summary>
	public GameObject[] creditsPageObjects = new GameObject[0];
	
	/// <summary>
	/// Current credits page, kept within 0 to creditsPageObjects.Length - 1 by the clamps in the
	/// shift methods. It is not reset on hide, so reopening the panel shows the last page viewed.
	/// </summary>
	private int creditsIndex = 0;
	
	public GameObject achievementsPanelObject = null;
	
	/// <summary>
	/// List view holding the grid of achievement buttons; it and achievementOverviewObject are
	/// toggled so that only one of them shows at a time.
	/// </summary>
	public GameObject achievementsOverviewObject = null;
	/// <summary>
	/// Detail view for a single achievement, filled by ShowSpecificAchievement;
	/// AchievementsReturnButton checks whether it is active to tell which view is showing.
	/// </summary>
	public GameObject achievementOverviewObject = null;
	public GameObject achievementButtonPrefab = null;
	public UIGrid achievementsOverviewGrid = null;
	/// <summary>
	/// Set on the first ShowAchievementsPanel call so that the buttons are spawned only once for
	/// each menu instance.
	/// </summary>
	private bool spawnedAchievements = false;
	
	/// <summary>
	/// Label on the language panel's confirm button. Its lookup key switches between a continue
	/// text on the forced first showing and a back text on later showings.
	/// </summary>
	public LocalizeLabel localizationConfirmButtonLabel = null;
	
	// Defines the possible languages and their language codes.
	public LocalizationData[] languages = new LocalizationData[0];
	
	// Defines which of the data languages to use in the current game.
	public string[] languagesToUse = new string[0];
	/// <summary>
	/// Guards SpawnLanguageButtons the same way spawnedAchievements guards the achievement buttons.
	/// </summary>
	private bool spawnedLanguageButtons = false;
	
	void Start () 
	{
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
			GoFullScreen();
		
		// The quit button appears only on Android and on the Windows, OSX and Linux standalone
		// players; every other platform hides it.
		bool showQuit = (Application.platform == RuntimePlatform.Android 		||
					 	Application.platform == RuntimePlatform.WindowsPlayer 	||
						Application.platform == RuntimePlatform.OSXPlayer 		|| 
						Application.platform == RuntimePlatform.LinuxPlayer);
		
		quitButton.gameObject.SetActive(showQuit);
		
		// When IsNewGame is true, both continue and era selection are hidden. Otherwise era
		// selection is shown, and continue is shown only when SaveIsRunningForAnyEra is true.
		if(SaveController.instance.IsNewGame())
		{
			selectEraButton.gameObject.SetActive(false);
			continueButton.gameObject.SetActive(false);
		}
		else
		{
			selectEraButton.gameObject.SetActive(true);
			continueButton.gameObject.SetActive(SaveController.instance.SaveIsRunningForAnyEra());
		}
		
		// Force the localization menu to show the first time the player loads the game
		if(!SaveController.instance.autoShowedLanguageSelection)
		{
			ShowLocalizationPanel();
			// On this forced showing the confirm button reads Continue. Setting the flag
			// afterwards sends later Start calls to the else branch for as long as the flag stays
			// true.
			localizationConfirmButtonLabel.lookup = "Continue";
			localizationConfirmButtonLabel.UpdateText();
			SaveController.instance.autoShowedLanguageSelection = true;
		}
		else
		{
			localizationConfirmButtonLabel.lookup = "GUI_AchievementBack_Button";
			localizationConfirmButtonLabel.UpdateText();
		}
	}
	
	/// <summary>
	/// Switches to fullscreen at the first resolution, walking from the end of Screen.resolutions,
	/// whose aspect ratio is approximately 4:3 or 16:9. If no entry matches, the screen is left as
	/// it is.
	/// </summary>
	private void GoFullScreen()
	{
		// Initially, we'll choose the highest resolution.
        Resolution winningResolution = Screen.resolutions[Screen.resolutions.Length - 1];
		// Stays false when no entry matches. In that case the initial winningResolution is never
		// applied.
		bool found = false;
		
		// This is the general standard for full screen entertainment displays.
        const float idealAspectRatio1 = 4.0f / 3.0f;
		const float idealAspectRatio2 = 16.0f / 9.0f;
		
		// To find the *best* resolution for fullscreen, we're going to start at the highest and work our way down until we find one that matches an ideal aspect ratio.
		for(int i = Screen.resolutions.Length - 1; i >= 0; i --)
		{
			// The float cast forces real division, since 1920 / 1080 in integers would give 1.
			// With the cast, 1920x1080 gives 1.777... and matches 16:9, while 1920x1200 gives 1.6
			// and is skipped.
			if(Mathf.Approximately((float)Screen.resolutions[i].width / Screen.resolutions[i].height, idealAspectRatio1) || Mathf.Approximately((float)Screen.resolutions[i].width / Screen.resolutions[i].height, idealAspectRatio2))
			{
				winningResolution = Screen.resolutions[i];
				found = true;
				break;
			}
		}
		
		// If we found any resolutions that match the desired aspect ratio, we'll go full screen.
		if(found)
		{
			Screen.SetResolution(winningResolution.width, winningResolution.height, true);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// When starting certain new scenes, we can't have localized strings properly setup because it would refer to the
		// localization class in previous scene. Therefore, we'll just call all of the strings in a scene to update with the current localized string.
		LocalizeLabel[] labels = FindObjectsOfType(typeof(LocalizeLabel)) as LocalizeLabel[];
		// This runs every frame, so labels that appear after a scene change, or whose lookup
		// changes, show the current language's text by the next frame. Each label's object must
		// carry a UILabel component.
		foreach(LocalizeLabel label in labels)
		{
			label.gameObject.GetComponent<UILabel>().text = Local.STR[label.lookup];
		}
	}
	
	public void StartNewGameCheck()
	{
		Sounds.get.PlayButtonClick();
		
		// A false IsNewGame means StartNewGame would clear an existing rolling save, so the prompt
		// is shown instead of starting the game straight away.
		if(!SaveController.instance.IsNewGame())
			newGamePromptObject.SetActive(true);
		else
			StartNewGame();
	}
	
	public void StartNewGame()
	{
		// Order: log the event, call ClearRollingSave, start the tutorial, then load era
		// selection. When the game starts directly, the click sound comes from StartNewGameCheck.
		AnalyticsController.instance.LogNewGameStarted();
		SaveController.instance.ClearRollingSave();
		TutorialController.instance.StartTutorial();
		LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.EraSelect);		
	}
	
	public void ContinueRollingSave()
	{
		Sounds.get.PlayButtonClick();
		// Clears the tutorial before loading. The City scene is loaded when SaveIsRunningForAnyEra
		// is true, and era selection otherwise.
		TutorialController.instance.ClearTutorial();
		
		if(SaveController.instance.SaveIsRunningForAnyEra())
		{
			LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.City);
		}
		else
		{
			LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.EraSelect);
		}
	}	
	
	public void GoToEraSelection()
	{
		Sounds.get.PlayButtonClick();
		LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.EraSelect);
	}
	
	public void ReturnToMenu()
	{
		// Only closes the new-game confirmation prompt; no scene is loaded.
		newGamePromptObject.SetActive(false);
	}
	
	#region Credits
	public void ShowCreditsPanel()
	{
		creditsPanelObject.SetActive(true);
		UpdateCreditsPage();
	}
	
	public void HideCreditsPanel()
	{
		creditsPanelObject.SetActive(false);
	}
	
	public void ShiftCreditsLeft()
	{
		// With 3 pages at index 0, this computes Clamp(-1, 0, 2) = 0, so pressing left on the
		// first page changes nothing.
		creditsIndex = Mathf.Clamp(creditsIndex - 1, 0, creditsPageObjects.Length - 1);
		UpdateCreditsPage();
	}
	
	public void ShiftCreditsRight()
	{
		creditsIndex = Mathf.Clamp(creditsIndex + 1, 0, creditsPageObjects.Length - 1);
		UpdateCreditsPage();
	}
	
	private void UpdateCreditsPage()
	{
		// Activates only the page at creditsIndex and hides each arrow at its end of the range.
		// With 3 pages, index 0 hides left, index 2 hides right, and index 1 shows both.
		for(int i = 0; i < creditsPageObjects.Length; i ++)
		{
			creditsPageObjects[i].SetActive(i == creditsIndex);
		}
		
		leftButton.SetActive(creditsIndex > 0);
		rightButton.SetActive(creditsIndex < creditsPageObjects.Length - 1);
	}
	#endregion
	
	#region Achievements
	
	public void ShowAchievementsPanel()
	{
		// Always resets to the list view and hides the detail view; AchievementsReturnButton
		// relies on this to go back from a detail view.
		achievementsPanelObject.SetActive(true);
		achievementOverviewObject.SetActive(false);
		achievementsOverviewObject.SetActive(true);
			
		if(!spawnedAchievements)
		{
			spawnedAchievements = true;
			SpawnAchievements();
		}
	}
	
	public void HideAchievementsPanel()
	{
		achievementsPanelObject.SetActive(false);
	}
	
	private void SpawnAchievements()
	{
		// Adds one button under the grid for each entry in
		// AchievementsEditor.instance.achievements and hands each button its data and this menu.
		// The grid is repositioned once, after all buttons are added.
		foreach(AchievementData data in AchievementsEditor.instance.achievements)
		{
			GameObject newObject = NGUITools.AddChild(achievementsOverviewGrid.gameObject, achievementButtonPrefab);
			AchievementButton button = newObject.GetComponent<AchievementButton>();
			button.Setup(data, this);
		}
		
		achievementsOverviewGrid.Reposition();
	}
	
	public void ShowSpecificAchievement(AchievementData data)
	{
		achievementsOverviewObject.SetActive(false);
		achievementOverviewObject.SetActive(true);
		
		bool hasUnlocked = AchievementsController.instance.HasUnlocked(data);
		// Children are found by name, so the detail object needs children called
		// LockedAchievementSprite, Header, Text, AchievementSprite and PointsLabel. The lock
		// sprite shows when HasUnlocked is false.
		achievementOverviewObject.transform.FindChild("LockedAchievementSprite").gameObject.SetActive(!hasUnlocked);
			
		achievementOverviewObject.transform.FindChild("Header").GetComponent<UILabel>().text = Local.STR[data.nameLookup];
		achievementOverviewObject.transform.FindChild("Text").GetComponent<UILabel>().text = Local.STR[data.descriptionLookup];
		achievementOverviewObject.transform.FindChild("AchievementSprite").GetComponent<UISprite>().spriteName = data.imageName;
		
		// Points are shown with a plus prefix, so a pointsGain of 50 displays as +50.
		achievementOverviewObject.transform.FindChild("PointsLabel").GetComponent<UILabel>().text = "+"+data.pointsGain;
	}
	
	public void AchievementsReturnButton()
	{
		// From the detail view this returns to the list. From the list it closes the panel, then
		// resets each background tween to its beginning and plays it forward.
		bool isInDetailedView = achievementOverviewObject.activeSelf;
		
		if(isInDetailedView)
		{
			ShowAchievementsPanel();
		}
		else
		{
			HideAchievementsPanel();
			
			// Black background
			TweenAlpha tweenAlpha = achievementsPanelObject.transform.FindChild("BlackBackground").GetComponent<TweenAlpha>();
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
			
			// Popup background
			tweenAlpha = achievementsPanelObject.transform.FindChild("PopupBackground").GetComponent<TweenAlpha>();
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
			
			TweenPosition tweenPosition = achievementsPanelObject.transform.FindChild("PopupBackground").GetComponent<TweenPosition>();
			tweenPosition.ResetToBeginning();
			tweenPosition.PlayForward();
		}
	}
	#endregion
	
	#region Localization
	public void ShowLocalizationPanel()
	{
		localizationPanel.SetActive(true);
		// Language buttons are built only the first time the panel opens.
		if(!spawnedLanguageButtons)
		{
			SpawnLanguageButtons();
			spawnedLanguageButtons = true;
		}
	}
	
	public void HideLocalizationPanel()
	{
		// After any close, the confirm label switches to the back text, so a reopened panel shows
		// back rather than continue.
		localizationConfirmButtonLabel.lookup = "GUI_AchievementBack_Button";
		localizationConfirmButtonLabel.UpdateText();
		
		localizationPanel.SetActive(false);
	}
	
	public void ChangeLanguage(string language)
	{
		// Switches the language through LocalizationController, then rewrites every LocalizeLabel
		// at once, as Update also does each frame.
		LocalizationController.get.ChangeLanguage(language);
		
		// When switching languages, force update all current on-screen label text.
		LocalizeLabel[] labels = FindObjectsOfType(typeof(LocalizeLabel)) as LocalizeLabel[];
		foreach(LocalizeLabel label in labels)
		{
			label.gameObject.GetComponent<UILabel>().text = Local.STR[label.lookup];
		}
	}
	
	private void SpawnLanguageButtons()
	{
		// Buttons follow the order of languagesToUse, not of languages. For each wanted name,
		// every languages entry with an equal language string gets a button. A name with no match
		// gets none, and duplicates in either array give duplicate buttons.
		for(int i = 0; i < languagesToUse.Length; i ++)
		{
			for(int x = 0; x < languages.Length; x ++)
			{
				if(languagesToUse[i] == languages[x].language)
				{
					SpawnLanguage(languages[x]);
				}
			}
		}
		localizationGrid.Reposition();
	}
	
	private void SpawnLanguage(LocalizationData data)
	{
		GameObject newObject = NGUITools.AddChild(localizationGrid.gameObject, localizationButtonPrefab);
		// LanguageButton is added as a new component rather than read from the prefab, then given
		// the language name, its code and this menu.
		LanguageButton newButton = newObject.AddComponent<LanguageButton>();
		newButton.Setup(data.language, data.code, this);
	}
	#endregion
}

/// <summary>
/// Serializable, so the languages array can be edited in the Unity inspector.
/// </summary>
[System.Serializable]
public class LocalizationData
{
	/// <summary>
	/// Compared against the entries of languagesToUse, and passed with code to
	/// LanguageButton.Setup.
	/// </summary>
	public string language = string.Empty;
	public string code = string.Empty;
}
