using UnityEngine;

/// <summary>
/// The MainMenu scene: the persistent Sounds and LevelLoader, MainMenuGUI with its wired buttons and panels
/// (new game prompt, languages, credits, achievements) and the legacy menu buttons.
/// </summary>
public static class MainMenuScene
{
	public static void Build()
	{
		// The sound player the scene holds: the first one wakes before anything plays and persists.
		Object.Instantiate(Resources.Load("Stimulate/Instantiated/Sounds", typeof(Sounds)));
		Kit.Obj<LevelLoader>("LevelLoader");

		GameObject uiRoot = Kit.UIRoot();
		GameObject guiObject = Kit.Obj("MainMenuGUI", uiRoot);
		MainMenuGUI gui = guiObject.AddComponent<MainMenuGUI>();

		gui.startButton = Kit.Button("StartNewGameCheckButton", guiObject, gui.StartNewGameCheck);
		gui.continueButton = Kit.Button("ContinueRollingSaveButton", guiObject, gui.ContinueRollingSave);
		gui.selectEraButton = Kit.Button("GoToEraSelectionButton", guiObject, gui.GoToEraSelection).gameObject;

		// Asked before a new game replaces a running save.
		gui.newGamePromptObject = Kit.Obj("newGamePromptObject", guiObject, false);
		Kit.Button("StartNewGameButton", gui.newGamePromptObject, gui.StartNewGame);
		Kit.Button("ReturnToMenuButton", gui.newGamePromptObject, gui.ReturnToMenu);

		// Languages: one button per language in use, spawned into the panel's grid.
		Kit.Button("ShowLocalizationPanelButton", guiObject, gui.ShowLocalizationPanel);
		gui.localizationPanel = Kit.Obj("localizationPanel", guiObject, false);
		gui.localizationGrid = Kit.Obj<UIGrid>("localizationGrid", gui.localizationPanel);
		UIButton hideLanguages = Kit.Button("HideLocalizationPanelButton", gui.localizationPanel, gui.HideLocalizationPanel);
		GameObject confirmLabel = Kit.Obj("Label", hideLanguages.gameObject);
		confirmLabel.AddComponent<UILabel>();
		gui.localizationConfirmButtonLabel = confirmLabel.AddComponent<LocalizeLabel>();
		gui.localizationConfirmButtonLabel.lookup = "Continue";
		gui.localizationButtonPrefab = Kit.Prefab<UIButton>("LanguageButton").gameObject;
		LocalizationData english = new LocalizationData();
		english.language = "English";
		english.code = "en";
		gui.languages = new LocalizationData[] { english };
		gui.languagesToUse = new string[] { "English" };

		// Credits: one page shown at a time, arrows hidden at the ends.
		Kit.Button("ShowCreditsPanelButton", guiObject, gui.ShowCreditsPanel);
		gui.creditsPanelObject = Kit.Obj("creditsPanelObject", guiObject, false);
		gui.creditsPageObjects = new GameObject[3];
		for (int i = 0; i < gui.creditsPageObjects.Length; i++)
			gui.creditsPageObjects[i] = Kit.Obj("CreditsPage" + (i + 1), gui.creditsPanelObject, i == 0);
		gui.leftButton = Kit.Button("ShiftCreditsLeftButton", gui.creditsPanelObject, gui.ShiftCreditsLeft).gameObject;
		gui.rightButton = Kit.Button("ShiftCreditsRightButton", gui.creditsPanelObject, gui.ShiftCreditsRight).gameObject;
		Kit.Button("HideCreditsPanelButton", gui.creditsPanelObject, gui.HideCreditsPanel);

		AchievementsPanel.Build(gui, guiObject, gui.ShowAchievementsPanel, gui.HideAchievementsPanel, gui.AchievementsReturnButton);

		Kit.Obj<FullscreenButton>("FullscreenButton", guiObject);
		gui.quitButton = Kit.Obj<QuitButton>("QuitButton", guiObject).gameObject.AddComponent<UIButton>();

		// The older menu buttons with their own click handlers.
		Kit.Obj<MainMenuStartButton>("MainMenuStartButton", guiObject);
		Kit.Obj<MainMenuContinueButton>("MainMenuContinueButton", guiObject);
		Kit.Obj<MainMenuResetButton>("MainMenuResetButton", guiObject);
		Kit.Obj<MainMenuSelectEraButton>("MainMenuSelectEraButton", guiObject);
	}
}
