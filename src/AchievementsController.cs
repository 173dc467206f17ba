/*
 * Awards achievements. Crafted technologies and collected materials are counted, and when a
 * threshold is met the achievement is looked up by name in AchievementsEditor and passed to
 * UnlockAchievement. UnlockAchievement stores 1 under the achievement's PlayerPrefs key, logs it,
 * adds its points to the total score and, in the City or Crafting scene, fills in and animates the
 * popup. The crafted-technology check runs 1.5 seconds after each City load, while the material
 * and all-eras checks run only when other code calls them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementsController : MonoBehaviour
{
	/// static
	protected static AchievementsController _instance;
	
	/// instance variables
	bool wasSetup;
	
	
	public static AchievementsController instance
	{
		get
		{
			// The first access searches the loaded scene for a controller and instantiates the
			// Resources prefab only when none is found. Init runs only on that new copy, so a
			// controller already in the scene is returned without Init.
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(AchievementsController)) as AchievementsController;
				if(_instance == null)
				{
					_instance = Instantiate(Resources.Load("Stimulate/Instantiated/AchievementsController", typeof(AchievementsController))) as AchievementsController;
					_instance.Init();
				}
			}
			return _instance;
		}
	}
	
	
	/// <summary>
	/// Keeps a single controller: a copy that is not the cached instance destroys its object and
	/// disables itself. wasSetup makes DontDestroyOnLoad run once.
	/// </summary>
	protected void Init()
	{
		// When the getter calls Init, _instance has already been assigned to this copy, so this
		// check passes there.
		if(this != instance)
		{
			Destroy(gameObject);
			this.enabled = false;
		}

		if(wasSetup == false)
		{
			// Set flag to true so it won't set up again
			wasSetup = true;
			
			DontDestroyOnLoad(gameObject);
		}
	}
	
	public void Touch()
	{
		
	}
	
	/// <summary>
	/// Unity calls this after every scene load, and only the City scene starts the delayed check.
	/// </summary>
	void OnLevelWasLoaded()
	{
		if(Application.loadedLevelName == "City")
		{
			StartCoroutine("DoCheckAchievement");
		}
	}
	
	IEnumerator DoCheckAchievement()
	{
		yield return new WaitForSeconds(1.5f);
		this.CheckAchievements();
		
		// ShowTechAch acts as a one-shot flag. A value of 1 requests the unlock, and writing 2
		// stops this branch on later City loads, even when the achievement name is not found.
		if(PlayerPrefs.HasKey("ShowTechAch") && PlayerPrefs.GetInt("ShowTechAch") == 1)
		{
			// unlock the techs achievement
			AchievementData techAch = AchievementsEditor.instance.GetAchievement("Gotta craft 'em all");
			if(techAch != null)
			{
				this.UnlockAchievement(techAch);
			}
			PlayerPrefs.SetInt("ShowTechAch", 2);
		}
	}
	
	void Update()
	{
		
	}
	
	/// <summary>
	/// Deletes only the keys of achievements listed in the editor, so HasUnlocked then reports
	/// false for each of them. The garbage counter and ShowTechAch keys are kept.
	/// </summary>
	public void ClearAllAchievements()
	{
		foreach(AchievementData data in AchievementsEditor.instance.achievements)
		{
			PlayerPrefs.DeleteKey(data.playerPrefsKey);
		}
	}
	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the index stays below Length. Forcing
	/// the unlock re-adds the points and replays the popup even if the achievement is already held.
	/// </summary>
	public void TestAchievement()
	{
		AchievementData data = AchievementsEditor.instance.achievements[Random.Range(0, AchievementsEditor.instance.achievements.Length)];
		this.UnlockAchievement(data, true);
	}
	
	/// <summary>
	/// force skips the already-held check. Saving, analytics and score happen before the popup
	/// lookup, so an unlock outside City and Crafting is still recorded and scored but shows
	/// nothing.
	/// </summary>
	public void UnlockAchievement(AchievementData data, bool force = false)
	{
		// make sure they don't already have the achievement
		if(this.HasUnlocked(data) && force == false)
		{
			return;
		}
		
		// mark this as unlocked!
		PlayerPrefs.SetInt(data.playerPrefsKey, 1);
		
		// log our analytics for tracking
		AnalyticsController.instance.LogAchievementUnlocked(data.name);
		
		// add the achievement's points
		ProgressionController.get.ChangeTotalScore(data.pointsGain);
		
		// fire it off if we're in the city scene
		GameObject unlockedPopup = null;
		if(Application.loadedLevelName == "City")
		{
			// The popup is a child named AchievementUnlocked under a scene-specific parent: UI
			// Root in City and CraftingPanel in Crafting.
			unlockedPopup = GameObject.Find("UI Root").transform.FindChild("AchievementUnlocked").gameObject;
		}
		else if(Application.loadedLevelName == "Crafting")
		{
			unlockedPopup = GameObject.Find("CraftingPanel").transform.FindChild("AchievementUnlocked").gameObject;
		}
		
		if(unlockedPopup == null)
		{
			Debug.Log("Couldn't locate achievement gui");
			return;
		}
		
		// stop this from being destroyed if we're not anymore
		DisableMe disabler = unlockedPopup.GetComponent<DisableMe>();
		// Removes a DisableMe left from an earlier unlock. A new one is added with 3.0 at the end
		// of this method.
		if(disabler != null)
		{
			Destroy(disabler);
		}
		
		// set the image
		unlockedPopup.transform.FindChild("AchievementUnlockedIcon/AchievementUnlockedTrophyGraphic").GetComponent<UISprite>().spriteName = data.imageName;
		
		// set the text
		unlockedPopup.transform.FindChild("AchievementTextBackground/AchievementText").GetComponent<UILabel>().text = Local.STR[ data.nameLookup ];
		
		// set the points
		unlockedPopup.transform.FindChild("AchievementTextBackground/PointsBackground/PointsLabel").GetComponent<UILabel>().text = "+" + data.pointsGain.ToString();
		
		// make it pop out
		TweenAlpha tween = unlockedPopup.transform.FindChild("AchievementUnlockedIcon").GetComponent<TweenAlpha>();
		// Each NGUI tween is reset before playing forward, so a popup that has already animated
		// starts again from its first frame. The icon and the text background each get an alpha
		// and a position tween.
		tween.ResetToBeginning();
		tween.PlayForward();
		
		TweenPosition pos = unlockedPopup.transform.FindChild("AchievementUnlockedIcon").GetComponent<TweenPosition>();
		pos.ResetToBeginning();
		pos.PlayForward();
		
		// and make the text pop out too
		tween = unlockedPopup.transform.FindChild("AchievementTextBackground").GetComponent<TweenAlpha>();
		tween.ResetToBeginning();
		tween.PlayForward();
		
		pos = unlockedPopup.transform.FindChild("AchievementTextBackground").GetComponent<TweenPosition>();
		pos.ResetToBeginning();
		pos.PlayForward();
		
		// Activated after the sprite, text, points and tweens are set, so the popup appears with
		// this achievement's content.
		unlockedPopup.SetActive(true);
		
		// make sure the facebook sharing button's working
		AchievementPopupButton[] fbButtons = unlockedPopup.GetComponentsInChildren<AchievementPopupButton>();
		foreach(AchievementPopupButton button in fbButtons)
		{
			button.Setup(data);
		}
		
		// add the disable me
		DisableMe disableMe = unlockedPopup.AddComponent<DisableMe>();
		disableMe.DisableTimer(3.0f);
	}
	
	// returns whether or not the user has received this achievement
	public bool HasUnlocked(AchievementData data)
	{
		// Only a stored value of exactly 1 counts as unlocked; a missing key or any other value
		// means locked.
		return PlayerPrefs.HasKey(data.playerPrefsKey) && PlayerPrefs.GetInt(data.playerPrefsKey) == 1;
	}
	
	public int NumAchievementsUnlocked()
	{
		int numUnlocked = 0;
		
		// Counts only achievements listed in the editor, so a saved key outside that list is
		// ignored.
		foreach(AchievementData data in AchievementsEditor.instance.achievements)
		{
			if(this.HasUnlocked(data))
			{
				numUnlocked += 1;
			}
		}
			
		return numUnlocked;
	}
	
	// checks for achievements based on the technologies crafted
	public void CheckAchievements()
	{
		// achievement variables
		bool masons = false;
		// Some counters feed more than one achievement. TargetedDrugDelivery_3 counts toward
		// Cyber-punker and Medicine Man, BrainComputerInterfaces_3 toward Cyber-punker and Spoon
		// bender, and Battery_1 and ArtificialPhotoSynthesis_2 toward Nature's Child and Power
		// trippin'.
		int numCrafted_Bricks = 0;
		
		// Cyber Punk
		bool cyberPunk = false;
		int numCrafted_TargetedDrugDelivery = 0;
		int numCrafted_NanoRobots = 0;
		int numCrafted_BCICrafted = 0;
		
		// Nature's Child
		bool natureChild = false;
		int numCrafted_AP = 0;
		int numCrafted_SP = 0;
		int numCrafted_Battery = 0;
		
		// Medicine Man med
		bool medMan = false;
		int numCrafted_TargetedMedium = 0;
		int numCrafted_TargetedHigh = 0;
		
		// Spoon Bender BCI
		bool spoonBender = false;
		int numCrafted_Steel_3 = 0;
		
		// Writer
		bool writer = false;
		int numCrafted_Paper_Cheap = 0;
		int numCrafted_Paper_Medium = 0;
		int numCrafted_Paper_Rich = 0;
		
		// Power trippin'
		bool powerTrippin = false;
		int numCrafted_Battery_2 = 0;
		int numCrafted_Battery_3 = 0;
		
		// WorldBattery
		int numCrafted_WorldBattery_Poor = 0;
		int numCrafted_WorldBattery_Medium = 0;
		
		// FuelCells
		int numCrafted_FuelCells_Basic = 0;
		int numCrafted_FuelCells_Medium = 0;
		
		// AP_1
		int numCrafted_AP_1 = 0;
		
		// Steel
		// Skyscraper
		bool kingOfSkyScrapers = false;
		int numCrafted_Steel = 0;
		int numCrafted_Glass = 0;
		
		// Counts are rebuilt from the full saved crafted list on every call rather than kept
		// between calls. A tech has a single type, so each if/else-if chain raises at most one
		// counter per tech.
		List<BaseTechnology> techs = SaveController.instance.craftedTechnologies;
		foreach(BaseTechnology tech in techs)
		{
			// count how many bricks were crafted
			if(tech.type == BaseMaterialType.Brick_2)
			{
				numCrafted_Bricks += 1;
			}
			
			// Cyber-punk stuff
			if(tech.type == BaseMaterialType.TargetedDrugDelivery_3)
			{
				numCrafted_TargetedDrugDelivery += 1;
			}
			else if(tech.type == BaseMaterialType.NanoRobots_1)
			{
				numCrafted_NanoRobots += 1;
			}
			else if(tech.type == BaseMaterialType.BrainComputerInterfaces_3)
			{
				numCrafted_BCICrafted += 1;
			}
			
			// nature's child - clean energy crafted
			if(tech.type == BaseMaterialType.ArtificialPhotoSynthesis_2)
			{
				numCrafted_AP += 1;
			}
			else if(tech.type == BaseMaterialType.SolarPanel_3)
			{
				numCrafted_SP += 1;
			}
			else if(tech.type == BaseMaterialType.Battery_1)
			{
				numCrafted_Battery += 1;
			}
			
			// medicine man crafting
			if(tech.type == BaseMaterialType.TargetedDrugDelivery_1)
			{
				numCrafted_TargetedMedium += 1;
			}
			else if(tech.type == BaseMaterialType.TargetedDrugDelivery_2)
			{
				numCrafted_TargetedHigh += 1;
			}
			
			// spoon bender
			if(tech.type == BaseMaterialType.Steel_3)
			{
				numCrafted_Steel_3 += 1;
			}
			
			// Paperback writer
			if(tech.type == BaseMaterialType.Paper_1)
			{
				numCrafted_Paper_Cheap += 1;
			}
			else if(tech.type == BaseMaterialType.Paper_2)
			{
				numCrafted_Paper_Medium += 1;
			}
			else if(tech.type == BaseMaterialType.Paper_3)
			{
				numCrafted_Paper_Rich += 1;
			}
			
			// power trippin'
			if(tech.type == BaseMaterialType.Battery_2)
			{
				numCrafted_Battery_2 += 1;
			}
			else if(tech.type == BaseMaterialType.Battery_3)
			{
				numCrafted_Battery_3 += 1;
			}
			else if(tech.type == BaseMaterialType.WorldBattery_1)
			{
				numCrafted_WorldBattery_Poor += 1;
			}
			else if(tech.type == BaseMaterialType.WorldBattery_2)
			{
				numCrafted_WorldBattery_Medium += 1;
			}
			else if(tech.type == BaseMaterialType.FuelCells_1)
			{
				numCrafted_FuelCells_Basic += 1;
			}
			else if(tech.type == BaseMaterialType.FuelCells_2)
			{
				numCrafted_FuelCells_Medium += 1;
			}
			else if(tech.type == BaseMaterialType.ArtificialPhotoSynthesis_1)
			{
				numCrafted_AP_1 += 1;
			}
			
			// skyscrapers
			if(tech.type == BaseMaterialType.Steel_1)
			{
				numCrafted_Steel += 1;
			}
			
			if(tech.type == BaseMaterialType.Glass_1)
			{
				numCrafted_Glass += 1;
			}
		}
		
		// mason
		if(numCrafted_Bricks >= 5)
		{
			// Example: five Brick_2 techs give numCrafted_Bricks 5, which meets the threshold;
			// four would not.
			masons = true;
		}
		
		// cyber punk
		if(numCrafted_TargetedDrugDelivery >= 1 && numCrafted_NanoRobots >= 1 && numCrafted_BCICrafted >= 1)
		{
			cyberPunk = true;
		}
		
		// nature's child
		if(numCrafted_AP >= 1 && numCrafted_SP >= 1 && numCrafted_Battery >= 1)
		{
			natureChild = true;
		}
		
		// medicine man spoon bender
		if(numCrafted_TargetedMedium >= 1 && numCrafted_TargetedHigh >= 1 && numCrafted_TargetedDrugDelivery >= 1)
		{
			medMan = true;
		}
		if(numCrafted_BCICrafted >= 1 && numCrafted_Steel_3 >= 1)
		{
			spoonBender = true;
		}
		
		// writer
		if(numCrafted_Paper_Cheap >= 1 && numCrafted_Paper_Medium >= 1 && numCrafted_Paper_Rich >= 1)
		{
			writer = true;
		}
		
		// power trippin n fuelin
		if(numCrafted_Battery >= 1 && numCrafted_Battery_2 >= 1 && numCrafted_Battery_3 >= 1 && numCrafted_WorldBattery_Poor >= 1 && numCrafted_WorldBattery_Medium >= 1 && numCrafted_FuelCells_Basic >= 1 && numCrafted_FuelCells_Medium >= 1 && numCrafted_AP_1 >= 1 && numCrafted_AP >= 1)
		{
			// Requires at least one of each of nine types: Battery_1 to 3, WorldBattery_1 and 2,
			// FuelCells_1 and 2, and ArtificialPhotoSynthesis_1 and 2.
			powerTrippin = true;
		}
		
		// big boy skyscrapers
		if(numCrafted_Steel >= 2 && numCrafted_Glass >= 1)
		{
			// Example: two Steel_1 and one Glass_1 qualify, but one Steel_1 does not, whatever the
			// Glass_1 count.
			kingOfSkyScrapers = true;
		}
		
		// unlock em already
		if(masons == true)
		{
			// Lookups use the exact name, and a null result skips the unlock. UnlockAchievement is
			// called without force, so repeating this check on each City load never adds the
			// points of a held achievement twice.
			AchievementData data = AchievementsEditor.instance.GetAchievement("The Order of the Masons");
			if(data != null)
			{
				this.UnlockAchievement(data);
			}
		}
		
		if(cyberPunk == true)
		{
			AchievementData data = AchievementsEditor.instance.GetAchievement("Cyber-punker");
			if(data != null)
			{
				this.UnlockAchievement(data);
			}
		}
		
		if(natureChild == true)
		{
			AchievementData data = AchievementsEditor.instance.GetAchievement("Nature's Child");
			if(data != null)
			{
				this.UnlockAchievement(data);
			}
		}
		
		if(medMan == true)
		{
			AchievementData data = AchievementsEditor.instance.GetAchievement("Medicine Man");
			if(data != null)
			{
				this.UnlockAchievement(data);
			}
		}
		
		if(spoonBender == true)
		{
			AchievementData data = AchievementsEditor.instance.GetAchievement("Spoon bender");
			if(data != null)
			{
				this.UnlockAchievement(data);
			}
		}
		
		if(writer == true)
		{
			AchievementData data = AchievementsEditor.instance.GetAchievement("Paperback writer");
			if(data != null)
			{
				this.UnlockAchievement(data);
			}
		}
		
		if(powerTrippin == true)
		{
			AchievementData data = AchievementsEditor.instance.GetAchievement("Power trippin'");
			if(data != null)
			{
				this.UnlockAchievement(data);
			}
		}
		
		if(kingOfSkyScrapers)
		{
			AchievementData data = AchievementsEditor.instance.GetAchievement("King of skyscrapers");
			if(data != null)
			{
				this.UnlockAchievement(data);
			}
		}
	}
	
	/*
	 * checks for achievements specific to materials owned
	 */
	
	// fires when they get a specific material
	public void CheckAchievements(BaseMaterialType material)
	{
		if(material == BaseMaterialType.Oil)
		{
			AchievementData data = AchievementsEditor.instance.GetAchievement("Black Gold");
			if(data != null)
			{
				this.UnlockAchievement(data);
			}
		}
		
		// the trash achievement
		if(material == BaseMaterialType.Garbage) // trash man
		{
			// The garbage count persists under this key. The first call stores 1, and each later
			// call adds 1 and clamps to 40. Example: the 30th call raises 29 to 30 and unlocks
			// You're number 1!; later calls still reach UnlockAchievement, which returns early
			// once the achievement is held.
			string key = "Undefined_Crafted";
			if(PlayerPrefs.HasKey(key))
			{
				int trashCraftCount = PlayerPrefs.GetInt(key);
				trashCraftCount += 1;
				trashCraftCount = Mathf.Clamp(trashCraftCount, 0, 40);
				PlayerPrefs.SetInt(key, trashCraftCount);
				
				if(trashCraftCount >= 30)
				{
					AchievementData data = AchievementsEditor.instance.GetAchievement("You're number 1!");
					if(data != null)
					{
						this.UnlockAchievement(data);
					}
				}
			}
			else
			{
				PlayerPrefs.SetInt(key, 1);
			}
		}
	}
	
	// when they unlock all eras
	public void UnlockedAllEras()
	{
		// Unlocks only if the editor list contains an entry named Time Traveller.
		AchievementData data = AchievementsEditor.instance.GetAchievement("Time Traveller");
		if(data != null)
        {
            this.UnlockAchievement(data);
        }
	}
}
