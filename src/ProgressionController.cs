/*
 * Keeps the player's funds, stars, scores and unlocked era in PlayerPrefs and pushes changes to
 * the fund and star widgets when they exist. The controller is created from a Resources prefab on
 * first access and kept across scene loads. Each property reads or writes PlayerPrefs on every
 * access, with no cached copy, and a missing key yields a default.
 */
using UnityEngine;

public class ProgressionController : MonoBehaviour
{
	private static ProgressionController instance = null;
	public static ProgressionController get { get {
			if (instance == null) {
				instance = Instantiate (Resources.Load ("Stimulate/Instantiated/ProgressionController", typeof(ProgressionController))) as ProgressionController;
				// DontDestroyOnLoad in Init keeps this object alive across scenes, so the getter
				// does not create another after a scene load.
				instance.Init ();
			}

			return instance;
		}
	}
	
	public BaseMaterialType craftingTarget = BaseMaterialType.Burned_ClayBrick;
	
	public int funds {
		get {
			if (PlayerPrefs.HasKey ("Funds")) {
				return PlayerPrefs.GetInt ("Funds");
			} else {
				// With no saved funds, the starting amount from Globals is reported, and nothing
				// is stored until a setter runs.
				return Globals.startingFunds;
			}
		}
		set {
			PlayerPrefs.SetInt ("Funds", value);
		}
	}
	public int totalScore {
		get {
			if (PlayerPrefs.HasKey ("TotalScore")) {
				return PlayerPrefs.GetInt ("TotalScore");
			} else {
				return 0;
			}
		}
		set {
			PlayerPrefs.SetInt ("TotalScore", value);
		}
	}
	public int stars {
		get {
			if (PlayerPrefs.HasKey ("Stars")) {
				return PlayerPrefs.GetInt ("Stars");
			} else {
				return 0;
			}
		}
		set {
			PlayerPrefs.SetInt ("Stars", value);
		}
	}
	public int score {
		get {
			if (PlayerPrefs.HasKey ("Score")) {
				return PlayerPrefs.GetInt ("Score");
			} else {
				return 0;
			}
		}
		set {
			PlayerPrefs.SetInt ("Score", value);
		}
	}
	private int unlockedEraIndex {
		get {
			if (PlayerPrefs.HasKey ("UnlockedEraIdx")) {
				return PlayerPrefs.GetInt ("UnlockedEraIdx");
			} else {
				return 0;
			}
		}
		set {
			PlayerPrefs.SetInt ("UnlockedEraIdx", value);
		}
	}

	private void Init ()
	{
		DontDestroyOnLoad (gameObject);
	}
	
	public void Setup ()
	{
		// Writing the stored values back through the setters clamps funds at zero and refreshes
		// the widgets.
		SetFunds (funds);
		SetStars (stars);
	}
	
	public void LoadGame ()
	{
		SetFunds (funds);
		SetStars (stars);
	}
	
	public bool HasUnlockedMaterial (BaseMaterialType material)
	{
		// A material counts only if a recipe exists for it and the current era's cumulative unlock
		// list contains it.
		return RecipesController.get.GetRecipe (material) != null && EraController.get.HasUnlockedMaterialInEra (material);
	}
	
	public void UnlockEra (TechnologyEra era)
	{
		int index = (int)era;
		// This only raises the stored index, so unlocking an earlier era never lowers progress.
		if (unlockedEraIndex < index) {
			unlockedEraIndex = index;
		}
	}
	
	public bool HasUnlockedEra (TechnologyEra era)
	{
		// An era passes once the stored index reaches one below its enum value. With nothing
		// stored (0), an era whose value is 1 already passes.
		int index = (int)era - 1;
		return (unlockedEraIndex >= index);
	}
	
	public int GetGlobalHiScore (BaseMaterialType material)
	{
		return 0;
	}
	
	public int GetLocalHiScore (BaseMaterialType material)
	{
		if (!HasUnlockedMaterial (material)) {
			return 0;
		}
		
		return 0;
	}
	
	/*
	 * Data Modification 
	 */
	
	public void ChangeFunds (int value)
	{
		
		// Spending more than is held leaves 0. A gain and a loss flash differently, and a change
		// of 0 only updates the label.
		funds = Mathf.RoundToInt (Mathf.Clamp (funds + value, 0, float.PositiveInfinity));
		
		if (FundWidget.instance != null) {
			FundWidget.instance.SetFundLabel (funds);
			if (value > 0) {
				FundWidget.instance.FlashFund (true);
			}
			
			if (value < 0) {
				FundWidget.instance.FlashFund (false);
			}
		}

	}
	
	public void SetFunds (int value)
	{
		funds = Mathf.RoundToInt (Mathf.Clamp (value, 0, float.PositiveInfinity));
		
		if (FundWidget.instance != null) {
			FundWidget.instance.SetFundLabel (funds);
		}
	}
	
	public void ChangeStars (int value)
	{
		stars += value;
		// The last change, not the running total, is saved under StarsFeedback.
		PlayerPrefs.SetInt ("StarsFeedback", value);
		
		if (StarsWidget.instance != null) {
			StarsWidget.instance.SetStarsLabel (stars);
		}
	}
	
	public void SetStars (int value)
	{
		stars = value;
		
		if (StarsWidget.instance != null) {
			StarsWidget.instance.SetStarsLabel (stars);
		}
	}
	
	public void ChangeScore (int value)
	{
		score += value;
	}
	
	public void SetScore (int value)
	{
		score = value;
	}
	
	public void ChangeTotalScore (int value)
	{
		totalScore += value;
	}
	
	public void SetTotalScore (int value)
	{
		totalScore = value;
	}
}
