/*
 * Builds the paged material selection screen. LevelController's level sets are split into pages of
 * four columns, and the current page is destroyed and rebuilt from a grid prefab whenever an arrow
 * moves it. Each column holds up to three material buttons, whose lock, price, new marker and
 * stars come from the progression, score and technology controllers. While the tutorial runs,
 * every material except Brick_1 is shown locked. Public methods fill a recipe popup with scores,
 * sustainability and happiness icons and a construct button, and a technology info panel; both
 * find their children by path.
 */
using UnityEngine;

public class RecipeSelectionGUI : MonoBehaviour {
	
	public GameObject recipeGridPrefab = null;
	
	public GameObject recipeButtonPrefab = null;
	
	public GameObject recipeGridParent = null;
	
	public GameObject recipeChoicePopup = null;
	
	public UIButton leftButton = null;
	
	public UIButton rightButton = null;
	
	// Filled stars
	public GameObject starPrefab = null;
	
	// Empty stars
	public GameObject emptyStarPrefab = null;
	
	private GameObject _tutorialLevelButton = null;
	/// <summary>
	/// Set to the Brick_1 button each time SetupMaterialButton creates one; it keeps its last value
	/// when the current page has no Brick_1.
	/// </summary>
	public GameObject tutorialLevelButton
	{
		get { return _tutorialLevelButton; }
		set { _tutorialLevelButton = value; }
	}
	
	public GameObject technologyInfoPanel = null;
	
	/// <summary>
	/// One header per column, indexed by column number minus one, so it needs at least four
	/// entries.
	/// </summary>
	public GameObject[] columnHeaderObjects = new GameObject[0];
	
	private LevelSet[] levelSets;
	// Number of pages are we on in the selection menu.
	private int currentGridIndex = 0;
	private int numGrids = 0;
	
	/// <summary>
	/// Root of the page currently shown; GenerateLevelGrid destroys and replaces it on each call.
	/// </summary>
	private GameObject currentGridParent = null;

	void Start () 
	{
		levelSets = LevelController.get.levelSets;
		// Page count rounded up. With 10 sets, 10 / 4 = 2 and the remainder of 2 adds one page,
		// giving 3; with 8 sets the count is exactly 2.
		numGrids = levelSets.Length / 4; // Each grid can have a maximum of 4 materials to display at a time
		
		// If the levelSets don't divide evenly into grids, we need to spawn an extra grid to handle the extra materials.
		if(levelSets.Length % 4 > 0)
		{
			numGrids ++;
		}
		
		GenerateLevelGrid(0);
		UpdateArrowButtons();
	}
	
	public void ShiftRight()
	{
		Sounds.get.PlayButtonClick();
		
		// The index is not checked here. It stays within 0 to numGrids - 1 because
		// UpdateArrowButtons hides the arrow at each end.
		currentGridIndex ++;
		
		GenerateLevelGrid(currentGridIndex);
		UpdateArrowButtons();
	}
	
	public void ShiftLeft()
	{
		Sounds.get.PlayButtonClick();
		
		currentGridIndex --;
		GenerateLevelGrid(currentGridIndex);
		UpdateArrowButtons();
	}
	
	private void UpdateArrowButtons()
	{
		// Both arrows are hidden while the tutorial runs, which keeps the player on the current
		// page; with a single page, both are hidden anyway.
		leftButton.gameObject.SetActive(currentGridIndex > 0 && !TutorialController.instance.tutorialIsRunning);
		rightButton.gameObject.SetActive(currentGridIndex < numGrids - 1  && !TutorialController.instance.tutorialIsRunning);
	}
	
	/// <summary>
	/// Destroys the previous page, adds a fresh grid at a fixed local position and fills its four
	/// columns with sets idx*4 to idx*4+3. For example, with 6 sets, page 1 fills columns 1 and 2
	/// with sets 4 and 5, and columns 3 and 4 fall past the end, so their headers are hidden.
	/// </summary>
	private void GenerateLevelGrid(int idx)
	{
		// Clean previous elements
		NGUITools.Destroy(currentGridParent);
		
		GameObject newObject = NGUITools.AddChild(recipeGridParent, recipeGridPrefab);
		newObject.transform.localPosition = new Vector3(-300, 140, newObject.transform.localPosition.z);
		currentGridParent = newObject;
		
		// Starting from index 1, loop through all of the columns
		for(int i = 1; i <= 4; i ++)
		{
			// Columns are looked up by the names MaterialSelectionColumnGrid1 to
			// MaterialSelectionColumnGrid4, so the grid prefab must keep those names.
			GameObject columnGridParent = newObject.transform.FindChild("MaterialSelectionColumnGrid" + i.ToString()).gameObject;
			
			int actualIndex = idx * 4 + (i - 1);
			if(actualIndex < levelSets.Length)
			{
				LevelSet thisSet = levelSets[actualIndex];
				
				// Tiers set to Undefined get no button, so a column can hold fewer than three buttons.
				if(thisSet.tierOne != BaseMaterialType.Undefined)
				{
					GameObject newButtonObject = NGUITools.AddChild(columnGridParent, recipeButtonPrefab);
					SetupMaterialButton(newButtonObject, thisSet.tierOne);
				}
				
				
				if(thisSet.tierTwo != BaseMaterialType.Undefined)
				{
					GameObject newButtonObject = NGUITools.AddChild(columnGridParent, recipeButtonPrefab);
					SetupMaterialButton(newButtonObject, thisSet.tierTwo);
				}
				
				if(thisSet.tierThree != BaseMaterialType.Undefined)
				{
					GameObject newButtonObject = NGUITools.AddChild(columnGridParent, recipeButtonPrefab);
					SetupMaterialButton(newButtonObject, thisSet.tierThree);
				}
				
				SetHeader(i, Local.STR[thisSet.name]);
				
			}
			
			else
			{
				SetHeader(i, string.Empty);
			}
		}		
	}
	
	/// <summary>
	/// index is the 1-based column number. Empty text hides the header and leaves its label
	/// untouched; any other text shows the header and writes to the first UILabel among its
	/// children.
	/// </summary>
	private void SetHeader(int index, string text)
	{
		bool shouldBeShown = text != string.Empty;
		columnHeaderObjects[index - 1].SetActive(shouldBeShown);
		if(shouldBeShown)
			columnHeaderObjects[index - 1].GetComponentInChildren<UILabel>().text = text;
	}
	
	/// <summary>
	/// Records the Brick_1 button, then sets the RecipeButton's material and its reference back to
	/// this GUI. Unlock state comes from ProgressionController, except that during the tutorial
	/// everything but Brick_1 counts as locked.
	/// </summary>
	private void SetupMaterialButton(GameObject button, BaseMaterialType materialType)
	{
		if(materialType == BaseMaterialType.Brick_1)
		{
			tutorialLevelButton = button;
		}
			
		RecipeButton recipeButton = button.GetComponent<RecipeButton>();
		recipeButton.material = materialType;
		recipeButton.gui = this;
		
		bool hasUnlocked = ProgressionController.get.HasUnlockedMaterial(materialType);
		if(TutorialController.instance.tutorialIsRunning && materialType != BaseMaterialType.Brick_1)
			hasUnlocked = false;
		
		// If the player has unlocked the level, hide the lock.
		if(hasUnlocked)
		{
			button.transform.FindChild("LockedSprite").gameObject.SetActive(false);
		}
		
		// Set up the data
		BaseMaterial mat = MaterialsController.get.GetMaterial(materialType);
		
		// General stuff
		GameObject materialSprite = button.transform.FindChild("MaterialSprite").gameObject;
		materialSprite.GetComponent<UISprite>().spriteName = mat.iconName;
		
		GameObject materialName = button.transform.FindChild("MaterialName").gameObject;
		materialName.GetComponent<UILabel>().text = mat.localizedName;
		
		// Tutorial stuff
		bool isTutorial = materialType == BaseMaterialType.Brick_1;
		button.transform.FindChild("TutorialLabel").gameObject.SetActive(isTutorial);
		
		// "New" stuff - actually, it's appropriate for the tutorial material also.
		bool isNew = hasUnlocked && ScoreController.get.GetScoreRating(materialType) == ScoreRating.NoStars;
		button.transform.FindChild("NewLabel").gameObject.SetActive(isNew);
		
		// Price stuff
		GameObject priceBackground = button.transform.FindChild("PriceBackground").gameObject;
		
		BaseTechnology tech = TechnologyController.instance.GetBaseTechnologyFromMaterialType(mat.type);
		
		// The price, the technology's totalCost, is shown only for unlocked materials other than
		// the tutorial one; otherwise the whole price background is hidden.
		if(hasUnlocked && !isTutorial)
		{
			priceBackground.transform.FindChild("Label").GetComponent<UILabel>().text = tech.totalCost.ToString();
		}
		else
		{
			priceBackground.SetActive(false);
		}
		
		// Stars are drawn only for unlocked, non-tutorial, non-new materials, so a NoStars rating
		// never reaches this branch.
		if(hasUnlocked && !isTutorial && !isNew)
		{
			ScoreRating rating = ScoreController.get.GetScoreRating(materialType);
			
			// Any rating other than the three named ones gives 0. For TwoStars, two filled and 3 -
			// 2 = 1 empty stars are created, named 1, 2 and 3 in creation order.
			int numberOfStars = rating == ScoreRating.ThreeStars ? 3 : (rating == ScoreRating.TwoStars ? 2 : (rating == ScoreRating.OneStar ? 1 : 0));
			
			GameObject grid = button.transform.FindChild("Grid").gameObject;
			
			int starNumber = 1;
			int emptyStarCount = 3 - numberOfStars;
			
			// Create FILLED stars
			for(int i = 0; i < numberOfStars; i ++)
			{
				GameObject thisStar = NGUITools.AddChild(grid, starPrefab);
				thisStar.name = starNumber.ToString();
				starNumber ++;
			}
			
			// Create EMPTY stars
			for(int i = 0; i < emptyStarCount; i ++)
			{
				GameObject thisStar = NGUITools.AddChild(grid, emptyStarPrefab);
				thisStar.name = starNumber.ToString();
				starNumber ++;
			}

			grid.GetComponent<UIGrid>().Reposition();
		}
	}
	
	public void ShowRecipeChoicePopup(BaseMaterialType materialType)
	{
		recipeChoicePopup.SetActive(true);
		
		// Load in data
		BaseMaterial materialInfo = MaterialsController.get.GetMaterial(materialType);
		bool hasUnlocked = ProgressionController.get.HasUnlockedMaterial(materialType);
		
		// Every field is found by path under PopupBackground. The lock state here comes straight
		// from ProgressionController, with no tutorial override.
		GameObject description = recipeChoicePopup.transform.FindChild("PopupBackground/MaterialDescription").gameObject;
		description.GetComponent<UILabel>().text = materialInfo.description;
		
		GameObject materialNameLabel = recipeChoicePopup.transform.FindChild("PopupBackground/MaterialNameLabel").gameObject;
		materialNameLabel.GetComponent<UILabel>().text = materialInfo.localizedName;
		
		GameObject materialImage = recipeChoicePopup.transform.FindChild("PopupBackground/MaterialImage").gameObject;
		materialImage.GetComponent<UISprite>().spriteName = materialInfo.iconName;
		
		// Calculate the score stuff
		GameObject localHighScoreLabel = recipeChoicePopup.transform.FindChild("PopupBackground/HighScore/HighScoreLocalBest").gameObject;
		string score = ScoreController.get.GetScore(materialType).ToString();
		// A score of 0 is shown as --- and then passed as the first argument to the localized
		// format string.
		if(score == "0")
				score = "---";
		
		localHighScoreLabel.GetComponent<UILabel>().text = string.Format(Local.STR["GUI_RecipeScore_LocalLabel"], score);
		
		BaseTechnology tech = TechnologyController.instance.GetBaseTechnologyFromMaterialType(materialType);
		
		if(tech != null)
		{
			// The 2 and 3 value labels show the technology's medium and top score thresholds.
			recipeChoicePopup.transform.FindChild("PopupBackground/HighScore/2_Value").gameObject.GetComponent<UILabel>().text = tech.mediumScoreThreshold.ToString();
			recipeChoicePopup.transform.FindChild("PopupBackground/HighScore/3_Value").gameObject.GetComponent<UILabel>().text = tech.topScoreThreshold.ToString();
		}
		
		// Set up sustainability and happiness	
		VariableRating sustainabilityRating = tech.sustainabilityRating;
		
		// Plus icons for a modifier of zero or more, minus icons for a negative one; the rating
		// sets how many of the three icons are visible.
		string spriteName = tech.sustainabilityModifier >= 0 ? "INTERFACE_plus" : "INTERFACE_minus";
		
		
		UISprite[] sprites = new UISprite[3];
		sprites[0] = recipeChoicePopup.transform.FindChild("PopupBackground/HappinessAndSustainability/Eco_1").gameObject.GetComponent<UISprite>();
		sprites[1] = recipeChoicePopup.transform.FindChild("PopupBackground/HappinessAndSustainability/Eco_2").gameObject.GetComponent<UISprite>();
		sprites[2] = recipeChoicePopup.transform.FindChild("PopupBackground/HappinessAndSustainability/Eco_3").gameObject.GetComponent<UISprite>();		
		
		// The sustainability icons are fully set here, before the same array's slots are
		// overwritten with the happiness icons.
		SetVariableRating(sustainabilityRating, spriteName, sprites);
		
		VariableRating happinessRating = tech.happinessRating;
		
		spriteName = tech.happinessModifier >= 0 ? "INTERFACE_plus" : "INTERFACE_minus";

		sprites[0] = recipeChoicePopup.transform.FindChild("PopupBackground/HappinessAndSustainability/Happiness_1").gameObject.GetComponent<UISprite>();
		sprites[1] = recipeChoicePopup.transform.FindChild("PopupBackground/HappinessAndSustainability/Happiness_2").gameObject.GetComponent<UISprite>();
		sprites[2] = recipeChoicePopup.transform.FindChild("PopupBackground/HappinessAndSustainability/Happiness_3").gameObject.GetComponent<UISprite>();
		
		SetVariableRating(happinessRating, spriteName, sprites);
		
		// Enable or disable locking and construct buttons based on unlocked status.
		GameObject lockedBackground = recipeChoicePopup.transform.FindChild("PopupBackground/Locked").gameObject;
		// The locked overlay and the construct button are opposites: exactly one of them is active
		// for a given hasUnlocked.
		lockedBackground.SetActive(!hasUnlocked);		
		
		GameObject constructButton = recipeChoicePopup.transform.FindChild("PopupBackground/ConstructButton").gameObject;
		constructButton.SetActive(hasUnlocked);
		
		if(constructButton != null && hasUnlocked)
		{
			constructButton.GetComponentInChildren<UILabel>().text = Local.STR["GUI_RecipePopup_ConstructButton"];
			// The construct button receives the material as its targetTechnology.
			constructButton.GetComponent<RecipeSelectionConstructButton>().targetTechnology = materialType;
		}
	}
	
	public void HideRecipeChoicePopup()
	{
		recipeChoicePopup.SetActive(false);
	}
	
	/// <summary>
	/// Shows the first one, two or three icons for rating One, Two or Three, and none for any other
	/// value; every icon gets spriteName, even when hidden. For example, Two gives alphas 1, 1 and
	/// 0.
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
	
	private void SetSprite(ref UISprite sprite, bool visible, string spriteName)
	{
		// Hiding works through alpha, so the icon's object stays active.
		sprite.alpha = visible ? 1.0f : 0.0f;
		sprite.spriteName = spriteName;
	}
	
	/// <summary>
	/// Fills the technology info panel with the material's name, icon, description and
	/// sustainability icons only; no happiness or score values are set here.
	/// </summary>
	public void ShowTechnologyInfoPopup(BaseTechnology technology)
	{
		technologyInfoPanel.SetActive(true);
		
		BaseMaterial materialInfo = MaterialsController.get.GetMaterial(technology.type);
		
		technologyInfoPanel.transform.FindChild("PopupBackground/ItemName").gameObject.GetComponent<UILabel>().text = materialInfo.localizedName;
		technologyInfoPanel.transform.FindChild("PopupBackground/ItemImage").gameObject.GetComponent<UISprite>().spriteName = materialInfo.iconName;
		technologyInfoPanel.transform.FindChild("PopupBackground/ItemDescription").gameObject.GetComponent<UILabel>().text = materialInfo.description;
		
		VariableRating sustainabilityRating = technology.sustainabilityRating;
		
		string spriteName = technology.sustainabilityModifier >= 0 ? "INTERFACE_plus" : "INTERFACE_minus";
		
		
		UISprite[] sprites = new UISprite[3];
		sprites[0] = technologyInfoPanel.transform.FindChild("PopupBackground/SustainabilityBackground/Eco_1").gameObject.GetComponent<UISprite>();
		sprites[1] = technologyInfoPanel.transform.FindChild("PopupBackground/SustainabilityBackground/Eco_2").gameObject.GetComponent<UISprite>();
		sprites[2] = technologyInfoPanel.transform.FindChild("PopupBackground/SustainabilityBackground/Eco_3").gameObject.GetComponent<UISprite>();		
		
		SetVariableRating(sustainabilityRating, spriteName, sprites);
	}
	
	public void HideTechnologyInfoPopup()
	{
		technologyInfoPanel.SetActive(false);
	}
}
