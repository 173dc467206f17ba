using UnityEngine;

/// <summary>
/// The EraSelect scene: EraSelectGUI (found by name "EraSelectGUI") with the era button prefab,
/// the era popup, the new-game check and the sliding school competition panel with its score
/// submission prompt.
/// </summary>
public static class EraSelectScene
{
	public static void Build()
	{
		GameObject uiRoot = Kit.UIRoot();
		GameObject guiObject = Kit.Obj("EraSelectGUI", uiRoot);
		EraSelectGUI gui = guiObject.AddComponent<EraSelectGUI>();

		// One button per era, named "1".."6" by the code; its child takes the click.
		EraSelectButton eraButton = Kit.Prefab<EraSelectButton>("EraButton");
		Kit.PrefabChild("EraSelectClickButton", eraButton.gameObject).AddComponent<EraSelectClickButton>();
		gui.eraButtonPrefab = eraButton.gameObject;

		// Era popup: Start new / Continue for unlocked eras, paging through the unlocked techs.
		gui.eraInfoPopupPanel = Kit.Obj("eraInfoPopupPanel", guiObject, false);
		gui.eraInfoPopupPanel.AddComponent<TweenPosition>();
		gui.eraDescriptionLabel = Kit.Obj<UILabel>("eraDescriptionLabel", gui.eraInfoPopupPanel);
		gui.eraPopupButtonsGrid = Kit.Obj<UIGrid>("eraPopupButtonsGrid", gui.eraInfoPopupPanel);
		gui.eraPopupStartNewButton = Kit.Button("LoadIntoNewEraButton", gui.eraPopupButtonsGrid.gameObject, gui.LoadIntoNewEra).gameObject;
		gui.eraPopupContinueButton = Kit.Button("LoadIntoSaveButton", gui.eraPopupButtonsGrid.gameObject, gui.LoadIntoSave).gameObject;
		gui.unlockedTechsGrid = Kit.Obj<UIGrid>("unlockedTechsGrid", gui.eraInfoPopupPanel);
		gui.leftArrow = Kit.Button("ShiftLeftButton", gui.eraInfoPopupPanel, gui.ShiftLeft).gameObject;
		gui.rightArrow = Kit.Button("ShiftRightButton", gui.eraInfoPopupPanel, gui.ShiftRight).gameObject;
		Kit.Button("HideEraInfoPopupButton", gui.eraInfoPopupPanel, gui.HideEraInfoPopup);

		gui.newGameCheckPopupPanel = Kit.Obj("newGameCheckPopupPanel", guiObject, false);
		Kit.Button("StartNewButton", gui.newGameCheckPopupPanel, gui.StartNew);
		Kit.Button("HideNewGameCheckPopupButton", gui.newGameCheckPopupPanel, gui.HideNewGameCheckPopup);

		// School competition: shown once the competition check is done; its tab slides it up.
		// While it is open, the block collider under it covers the rest and closes it when clicked.
		gui.schoolCompetitionPanel = Kit.Panel(Kit.Obj("schoolCompetitionPanel", guiObject, false), 20);
		gui.blockCollider = Kit.Blocker(Kit.Button("blockCollider", guiObject, gui.SecondaryCloseSchoolPanel, false).gameObject, 10);
		gui.competitionParentObject = Kit.Obj("competitionParentObject", gui.schoolCompetitionPanel);
		Kit.Button("ToggleSlidingButton", gui.competitionParentObject, gui.ToggleSliding);
		gui.accumulatedScoreLabel = Kit.Obj<UILabel>("accumulatedScoreLabel", gui.competitionParentObject);
		gui.competitionTimeObject = Kit.Obj("competitionTimeObject", gui.competitionParentObject, false);
		gui.competitionTimeObject.AddComponent<TweenAlpha>();
		gui.competitionTimeObject.AddComponent<TweenPosition>();
		gui.submitButton = Kit.Button("ShowScoreSubmissionPromptButton", gui.competitionTimeObject, gui.ShowScoreSubmissionPrompt).gameObject;
		gui.highscoreButton = Kit.Button("ShowHighscoreButton", gui.competitionTimeObject, gui.ShowHighscore).gameObject;

		// Score submission prompt: school id input, then confirm and submit.
		gui.schoolCompetitionWarningPanel = Kit.Panel(Kit.Obj("schoolCompetitionWarningPanel", guiObject, false), 20);
		gui.schoolTextLabel = Kit.Obj<UILabel>("schoolTextLabel", gui.schoolCompetitionWarningPanel);
		gui.errorLabel = Kit.Obj<UILabel>("errorLabel", gui.schoolCompetitionWarningPanel);
		gui.inputField = Kit.Obj<UIInput>("inputField", gui.schoolCompetitionWarningPanel);
		gui.changeSchoolButton = Kit.Button("ChangeSchoolButton", gui.schoolCompetitionWarningPanel, gui.ChangeSchool).gameObject;
		Kit.Button("ContinueButtonOnScoreSubmissionButton", gui.schoolCompetitionWarningPanel, gui.ContinueButtonOnScoreSubmission);
		Kit.Button("CloseScoreSubmitPromptButton", gui.schoolCompetitionWarningPanel, gui.CloseScoreSubmitPrompt);

		Kit.Obj<GoToMenuButton>("GoToMenuButton", guiObject);
	}
}
