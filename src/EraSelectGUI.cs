/*
 * Runs the era selection screen. It spawns one button per era and fills an info popup for the
 * chosen era with paged unlocked materials, top scores and start or continue buttons. The load
 * methods use the era from the last ShowEraInfoPopup call. A competition panel slides up from
 * below and leads a server-backed score submission: enter a school code, confirm the school, then
 * submit the total score. The flags sliding and communicating block overlapping slides and
 * overlapping server requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EraSelectGUI : MonoBehaviour {

	public UIGrid eraButtonGrid;
	public GameObject eraButtonPrefab;
	public GameObject eraInfoPopupPanel;
	public GameObject newGameCheckPopupPanel;

	public UIGrid eraPopupButtonsGrid;
	public GameObject eraPopupStartNewButton;
	public GameObject eraPopupContinueButton;

	public UIGrid unlockedTechsGrid;
	public GameObject unlockedTechPrefab;
	public GameObject leftArrow;
	public GameObject rightArrow;

	public UILabel eraDescriptionLabel;

	public GameObject schoolCompetitionPanel;
	public GameObject schoolCompetitionWarningPanel;

	public GameObject competitionParentObject;
	public GameObject competitionTimeObject;
	public UISprite arrowSprite;
	public UILabel accumulatedScoreLabel;

	public GameObject blockCollider;
	public GameObject submitButton;
	public GameObject highscoreButton;

	// submit score popup
	public UILabel errorLabel;
	public UIInput inputField;
	public GameObject changeSchoolButton;
	public UILabel schoolTextLabel;
	
	bool schoolCompetitionActive = false;
	/// <summary>
	/// Step of the submission dialog; the Continue button acts on it, and the server callbacks
	/// advance it from EnterSchool to VerifySchool to SuccessfulSubmit.
	/// </summary>
	SubmitScoreStep submitScoreStep;

	/// <summary>
	/// Tech icons spawned for the current popup, each named after its page number so UpdateButtons
	/// can filter them.
	/// </summary>
	List<GameObject> techObjects = new List<GameObject>();
	
	/// <summary>
	/// techIndex is the shown page of up to eight icons; techSets is the number of pages.
	/// </summary>
	int techIndex = 0;
	int techSets = 0;
	
	TechnologyEra currentShowingEra = TechnologyEra.Undefined;
	
	/// <summary>
	/// Score labels that ShowLabels activates together after a short delay.
	/// </summary>
	List<UILabel> labels;
	
	//competition panel
	bool hidden = true;
	bool sliding = false;
	bool communicating = false;

	//submit prompt
	string schoolName = string.Empty;

	void Start () {
		SpawnEraButtons();
		StartCoroutine(CheckSchoolCompetition());
	}

	/// <summary>
	/// While the time panel is shown, its label and the submit buttons are refreshed every frame.
	/// </summary>
	void Update(){
		if(competitionTimeObject.activeSelf){
			SetTimeLabel ();
			UpdateSchoolSubmitButtons();
		}
	}
	
	// Create a button for each era
	void SpawnEraButtons () {
		// i numbers the buttons from 1 in enum order, skipping Undefined, and becomes each
		// button's object name.
		int i = 0;
		foreach (TechnologyEra era in Enum.GetValues(typeof(TechnologyEra))) {
			if(era == TechnologyEra.Undefined)
				continue;
			i++;
			GameObject go = NGUITools.AddChild(eraButtonGrid.gameObject, eraButtonPrefab);
			EraSelectButton button = go.GetComponent<EraSelectButton>();
			button.SetupButton(era);
			
			bool unlocked = ProgressionController.get.HasUnlockedEra(era);
			
			if(unlocked){
				go.transform.FindChild("PreviewLayer/LockedLayer").gameObject.SetActive(false);
			}
			
			// With this flag false, the new label is hidden for every era.
			bool hackShowNew = false;
			if (!hackShowNew || !unlocked)
			{
				go.transform.FindChild("PreviewLayer/NewLabel").gameObject.SetActive(false);
			}
			
			go.name = i.ToString();
			bool tutorial = era == TechnologyEra.Primitive;
			go.transform.FindChild("PreviewLayer/TutorialLabel").gameObject.SetActive(tutorial);
		}
		eraButtonGrid.Reposition();
	}

	/// <summary>
	/// Fills and shows the popup for one era and remembers it as the era that LoadIntoEra will use.
	/// </summary>
	public void ShowEraInfoPopup(TechnologyEra era){
		techIndex = 0;
		currentShowingEra = era;
		// The competition panel is made invisible while the popup is open; HideEraInfoPopup
		// restores its alpha.
		schoolCompetitionPanel.GetComponent<UIPanel>().alpha = 0;
		eraInfoPopupPanel.SetActive(true);
		var tween = eraInfoPopupPanel.GetComponentInChildren<TweenPosition>();
		tween.ResetToBeginning();
		tween.PlayForward();
		
		var tweenScale = eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background").gameObject.GetComponent<TweenScale>();
		tweenScale.ResetToBeginning();

		bool unlocked = ProgressionController.get.HasUnlockedEra(era);

		// Icons from an era shown earlier are destroyed before the new ones are spawned.
		foreach(GameObject g in techObjects)
			GameObject.Destroy(g);
		techObjects = new List<GameObject>();
		
		EraInfo info = EraController.get.GetEraInfo(era);

		eraInfoPopupPanel.transform.FindChild("Background_Main/Label").GetComponent<UILabel>().text =  Local.STR["Era_"+era.ToString()+"_Header"];
		eraInfoPopupPanel.transform.FindChild("Background_Main/PreviewImage").GetComponent<UITexture>().mainTexture = info.image;
		// Page count rounds up: 10 technologies give 10/8 = 1, plus one for the remainder of 2, so
		// 2 pages.
		techSets = (info.unlockedTechnologies.Length/8);
		if(info.unlockedTechnologies.Length%8 > 0)
			techSets++;

		// j counts items from 1 and p is the page; p moves on once j passes p*8+8, so items 1 to 8
		// are page 0 and item 9 starts page 1.
		int j = 0;
		int p = 0;
		for(int i = 0;i<info.unlockedTechnologies.Length;i++){
			j++;
			if(j > (p*8)+8)
				p++;
			GameObject g = NGUITools.AddChild(unlockedTechsGrid.gameObject, unlockedTechPrefab);
			techObjects.Add(g);
			BaseMaterial m = MaterialsController.get.GetMaterial(info.unlockedTechnologies[i]);
			g.transform.FindChild("Background/TechImage").GetComponent<UISprite>().spriteName = m.iconName;
			g.transform.FindChild("Background/TechName").GetComponent<UILabel>().text = string.Empty;
			g.name = p.ToString();
		}

		unlockedTechsGrid.repositionNow = true;
		
		eraDescriptionLabel.text = Local.STR["Era_"+era.ToString()+"_Description"];
		
		if(unlocked){
			eraInfoPopupPanel.transform.FindChild("Background_Main/LockedIcon").gameObject.SetActive(false);
		}else{
			eraInfoPopupPanel.transform.FindChild("Background_Main/LockedIcon").gameObject.SetActive(true);

		}

		var scores = ScoreController.get.GetScoresForEra(era);

		// With no scores the top-three box is hidden; otherwise up to three rows are filled.
		bool showHighscore = scores.Length>0;

		labels = new List<UILabel>();

		if(showHighscore){
			eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background").gameObject.SetActive(true);
			// The header is switched off here and switched back on by ShowLabels together with the
			// score rows.
			eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/Header").gameObject.SetActive(false);
			labels.Add(eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/Header").gameObject.GetComponent<UILabel>());
			// Each row is cleared and hidden first, so a row without a score is shown later with
			// empty text.
			for(int i = 0;i<3;i++){
				eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/"+(i+1).ToString()+" Label").gameObject.GetComponent<UILabel>().text = string.Empty;
				eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/"+(i+1).ToString()+" Label").gameObject.SetActive(false);

				eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/"+(i+1).ToString()+" Value").gameObject.GetComponent<UILabel>().text = string.Empty;
				eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/"+(i+1).ToString()+" Value").gameObject.SetActive(false);
				// A row that has a score gets a rank such as "2." and the score as text.
				if(i < scores.Length){
					eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/"+(i+1).ToString()+" Value").gameObject.GetComponent<UILabel>().text = scores[i].ToString();
					eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/"+(i+1).ToString()+" Label").gameObject.GetComponent<UILabel>().text = (i+1).ToString() + ".";
					labels.Add(eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/"+(i+1).ToString()+" Label").gameObject.GetComponent<UILabel>());
					labels.Add(eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/"+(i+1).ToString()+" Value").gameObject.GetComponent<UILabel>());
				}
				labels.Add(eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/"+(i+1).ToString()+" Label").gameObject.GetComponent<UILabel>());
				labels.Add(eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background/"+(i+1).ToString()+" Value").gameObject.GetComponent<UILabel>());
			}
			Invoke("ShowLabels",0.01f);
		}else{
			eraInfoPopupPanel.transform.FindChild("Background_Main/Top3Background").gameObject.SetActive(false);
		}

		// UpdateButtons sets the arrows and shows only the page 0 icons, since techIndex was reset
		// above.
		UpdateButtons();
		if (unlocked){
			bool newGame = SaveController.instance.IsNewGame();
			bool saveOfCurrentEra = SaveController.instance.SaveIsRunningForEra(currentShowingEra);

			// Continue needs an existing game whose running save belongs to this era; Start New is
			// offered for any unlocked era, and a locked era shows neither button.
			bool showContinue = !newGame && saveOfCurrentEra;
			bool showStartNew = true;
			
			eraPopupContinueButton.SetActive(showContinue);
			eraPopupStartNewButton.SetActive(showStartNew);
		}else{
			eraPopupContinueButton.SetActive(false);
			eraPopupStartNewButton.SetActive(false);
		}

		eraPopupButtonsGrid.Reposition();
	}
		
	void ShowLabels(){
		foreach(var label in labels.ToArray()){
			label.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Arrows appear only where another page exists: with 2 pages, page 0 shows only the right
	/// arrow and page 1 only the left.
	/// </summary>
	void UpdateButtons(){
		leftArrow.SetActive(techIndex>0);
		rightArrow.SetActive(techIndex<techSets-1);

		foreach(GameObject g in techObjects){
			// An icon is shown when its page name contains the current page index as text.
			g.SetActive(g.name.Contains(techIndex.ToString()));
		}
		unlockedTechsGrid.repositionNow = true;
		unlockedTechsGrid.Reposition();
	}

	public void ShiftLeft(){
		// Clamp keeps the index within the first and last page, so more presses at either end
		// leave it unchanged.
		techIndex = Mathf.Clamp(techIndex-1,0,techSets-1);
		UpdateButtons();
	}

	public void ShiftRight(){
		techIndex = Mathf.Clamp(techIndex+1,0,techSets-1);
		UpdateButtons();
	}
	
	public void HideEraInfoPopup () {
		eraInfoPopupPanel.SetActive(false);
		schoolCompetitionPanel.GetComponent<UIPanel>().alpha = 1;
	}
	
	/// <summary>
	/// Starts a fresh save at once when this is a new game or no save is running for any era;
	/// otherwise it opens a confirmation popup first.
	/// </summary>
	public void LoadIntoNewEra(){
	
		if(SaveController.instance.IsNewGame() || !SaveController.instance.SaveIsRunningForAnyEra()){
			LoadIntoEra(true);
		}else{
			newGameCheckPopupPanel.SetActive(true);
		}
	}

	public void LoadIntoSave(){
		LoadIntoEra(false);
	}
	
	public void StartNew(){
		LoadIntoEra(true);
	}
	
	public void LoadIntoEra(bool newSave = true){
		SaveController.instance.currentEra = currentShowingEra;
		// A new save loads the chapter intro, and the Primitive era also starts the tutorial;
		// continuing goes straight to the City level.
		if(newSave){
			SaveController.instance.SetupSaveForEra(currentShowingEra);
			LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.ChapterIntro);
			if(currentShowingEra == TechnologyEra.Primitive){
				TutorialController.instance.StartTutorial();
			}
		}else{
			LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.City);
		}
	}

	public void HideNewGameCheckPopup(){
		newGameCheckPopupPanel.SetActive(false);
	}

	/// <summary>
	/// Waits one frame at a time until SaveController reports its competition check is done, then
	/// shows the panel with the matching buttons.
	/// </summary>
	IEnumerator CheckSchoolCompetition(){
		while(!SaveController.instance.competitionCheckComplete){
			yield return 0;
		}
		schoolCompetitionActive = SaveController.instance.competitionActive;
		UpdateSchoolSubmitButtons();
		schoolCompetitionPanel.SetActive(true);
	}
	
	/// <summary>
	/// Submit shows while the competition runs; the highscore button also needs a stored school id.
	/// </summary>
	void UpdateSchoolSubmitButtons(){
		submitButton.SetActive(SaveController.instance.competitionState == SchoolCompetitionState.Running);
		highscoreButton.SetActive(SaveController.instance.hasSchoolId && SaveController.instance.competitionState == SchoolCompetitionState.Running);
	}

	public void SecondaryCloseSchoolPanel(){
		if(!hidden && !sliding)
			StartCoroutine(DoSlide(false));
	}

	/// <summary>
	/// Refreshes the total score label, then slides the panel up, closing the era popup first, or
	/// down; presses during a slide are ignored.
	/// </summary>
	public void ToggleSliding(){
		SetAccumulatedScoreLabel();
		if(hidden){
			if(!sliding){
				HideEraInfoPopup();
				StartCoroutine(DoSlide(true));
			}
		}else{
			if(!sliding)
				StartCoroutine(DoSlide(false));
		}
	}

	void SetAccumulatedScoreLabel(){
		accumulatedScoreLabel.text = ProgressionController.get.totalScore.ToString();
	}
	
	/// <summary>
	/// Moves the panel's local y from -200 to 0 when going up, or back again when going down, over
	/// 0.4 seconds; 0.2 seconds into an upward slide, y is -100. Mathf.Lerp clamps its factor, so
	/// the last frame lands exactly on the end value.
	/// </summary>
	IEnumerator DoSlide(bool up){
		sliding = true;
		float startY = up ? -200f : 0f;
		float endY = up ? 0f : -200f;
		float slideTime = 0.4f;
		float startTime = Time.time;
		float elapsed = 0f;
		while(elapsed < slideTime){
			elapsed = Time.time-startTime;
			float y = Mathf.Lerp(startY,endY,elapsed/slideTime);
			competitionParentObject.transform.localPosition = new Vector3(competitionParentObject.transform.localPosition.x,y,competitionParentObject.transform.localPosition.z);
			yield return 0;
		}
		sliding = false;
		// The time panel appears only after sliding up while the competition is active, and its
		// tweens replay from the start.
		bool showTimePanel = up && schoolCompetitionActive;
		competitionTimeObject.SetActive(showTimePanel);
		if (showTimePanel){
			TweenAlpha ta = competitionTimeObject.GetComponent<TweenAlpha>();
			TweenPosition tp = competitionTimeObject.GetComponent<TweenPosition>();
			ta.ResetToBeginning();
			ta.PlayForward();
			tp.ResetToBeginning();
			tp.PlayForward();
			SetTimeLabel();
		}
		// blockCollider is active while the panel is up, and the arrow sprite is flipped
		// horizontally only then.
		hidden = !up;
		blockCollider.SetActive(!hidden);
		arrowSprite.flip = hidden ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally;
	}

	void SetTimeLabel(){
		SchoolCompetitionState state = SaveController.instance.competitionState;
		// The header uses GUI_DaysLeft before the competition starts and GUI_TimeLeft once it has
		// started.
		string startLabelString = (state == SchoolCompetitionState.NotStarted) ? Local.STR["GUI_DaysLeft"] : Local.STR["GUI_TimeLeft"];
		competitionTimeObject.transform.FindChild("Header").gameObject.GetComponent<UILabel>().text = startLabelString;

		SetTimeString();
	}

	void SetTimeString(){
		competitionTimeObject.transform.FindChild("Time").gameObject.GetComponent<UILabel>().text = SaveController.instance.competitionTimeString;
	}

	/// <summary>
	/// Opens the submission dialog. Without a school id it asks for one; with an id it verifies the
	/// stored id at once, and success moves to the confirm step.
	/// </summary>
	public void ShowScoreSubmissionPrompt(){
		schoolCompetitionWarningPanel.SetActive(true);
		errorLabel.gameObject.SetActive(false);
		if(!SaveController.instance.hasSchoolId){
			schoolTextLabel.text = Local.STR["SchoolCompetitionEnterSchoolId"];
			submitScoreStep = SubmitScoreStep.EnterSchool;
			changeSchoolButton.SetActive(false);
			inputField.label.text = "";
			inputField.gameObject.SetActive(true);
		}
		else{
			schoolTextLabel.text = "";
			ServerCommunication.instance.VerifySchoolId(SaveController.instance.schoolId,OnDoneCheckingSchoolId,OnError);
		}
	}

	/// <summary>
	/// Advances the dialog according to its current step; while a request is pending, further
	/// presses return immediately.
	/// </summary>
	public void ContinueButtonOnScoreSubmission(){
		if(communicating)
			return;
		errorLabel.gameObject.SetActive(false);
		communicating = true;
		if(submitScoreStep == SubmitScoreStep.EnterSchool){
			// The trimmed input must be exactly four characters before it is sent; " AB12 "
			// passes.
			if(IsValidIdFormat(inputField.label.text.Trim())){
				ServerCommunication.instance.VerifySchoolId(inputField.label.text.Trim(),OnDoneCheckingSchoolId,OnError);
			}else{
				ShowError(Local.STR["SchoolCompetitionInvalidSchoolIdFormat"]);
				communicating = false;
			}
		}else if(submitScoreStep == SubmitScoreStep.VerifySchool){
			ServerCommunication.instance.SubmitScore(ProgressionController.get.totalScore, OnDoneSubmittingScore, OnError);
		}else if(submitScoreStep == SubmitScoreStep.SuccessfulSubmit){
			CloseScoreSubmitPrompt();
			ToggleSliding();
		}
	}

	public void ChangeSchool(){
		schoolTextLabel.text = Local.STR["SchoolCompetitionEnterSchoolId"];
		submitScoreStep = SubmitScoreStep.EnterSchool;
		changeSchoolButton.SetActive(false);
		inputField.label.text = "";
		inputField.gameObject.SetActive(true);
	}

	public void CloseScoreSubmitPrompt(){
		schoolCompetitionWarningPanel.SetActive(false);
	}

	void ShowError(string error){
		errorLabel.text = error;
		errorLabel.gameObject.SetActive(true);
	}

	bool IsValidIdFormat(string id){
		return id.Length == 4;
	}

	/// <summary>
	/// Stores the verified school's code and general highscore URL on SaveController, hides the
	/// input and asks the player to confirm submitting to that school.
	/// </summary>
	public void OnDoneCheckingSchoolId(string json){
		SchoolInfoObject info = JsonFx.Json.JsonReader.Deserialize<SchoolInfoObject>(json);
		SaveController.instance.schoolId = info.code;
		SaveController.instance.generalHighscoreUrl = info.highscoreUrl;
		inputField.label.text = "";
		inputField.gameObject.SetActive(false);
		schoolName = info.name;
		schoolTextLabel.text = "\n" + string.Format(Local.STR["SchoolCompetitionSubmitScorePrompt"], schoolName);
		submitScoreStep = SubmitScoreStep.VerifySchool;
		changeSchoolButton.SetActive(true);
		communicating = false;
	}

	public void OnDoneSubmittingScore(string json){
		SubmitScoreResponseObject scoreObj = JsonFx.Json.JsonReader.Deserialize<SubmitScoreResponseObject>(json);
		SaveController.instance.schoolHighscoreUrl = scoreObj.highscoreUrl;
		// Analytics is logged before the reset, so it records the submitted total rather than 0.
		AnalyticsController.instance.LogSubmittedSchoolScore(schoolName, ProgressionController.get.totalScore);
		ProgressionController.get.SetTotalScore(0);
		SetAccumulatedScoreLabel();
		schoolTextLabel.text = "\n\n\n" + Local.STR["SchoolCompetitionSuccessfulSubmit"];
		submitScoreStep = SubmitScoreStep.SuccessfulSubmit;
		changeSchoolButton.SetActive(false);
		communicating = false;
	}

	/// <summary>
	/// Any error text containing 404 is replaced by the localized school-not-found message; every
	/// error unblocks the dialog.
	/// </summary>
	public void OnError(string error){
		if(error.Contains("404"))
			error = Local.STR["SchoolCompetitionSchoolIdNotFound"];
		ShowError(error);
		communicating = false;
	}

	/// <summary>
	/// Prefers the school highscore URL and falls back to the general one; with neither, only an
	/// error is logged.
	/// </summary>
	public void ShowHighscore(){
		string chosenUrl = string.Empty;
		if(!string.IsNullOrEmpty(SaveController.instance.schoolHighscoreUrl)){
			chosenUrl = SaveController.instance.schoolHighscoreUrl;
		}else if(!string.IsNullOrEmpty(SaveController.instance.generalHighscoreUrl)){
			chosenUrl = SaveController.instance.generalHighscoreUrl;
		}
		if(chosenUrl != string.Empty){
			if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer){
				// Backslashes and double quotes are escaped so the URL stays a single JavaScript
				// string literal inside window.open.
				string escapedUrl = chosenUrl.Replace("\\", "\\\\").Replace("\"", "\\\"");
				Application.ExternalEval("window.open(\"" + escapedUrl + "\")");
			}else{
				Application.OpenURL(chosenUrl);
			}
		}else{
			Debug.LogError ("Highscore urls are empty!");
		}
	}
}
