/*
 * Holds the achievement definitions and finds one by its name field. AchievementData is
 * serializable, so the array can be filled in the Inspector. The controller uses playerPrefsKey as
 * the save key and pointsGain as the score added.
 */
using UnityEngine;

[System.Serializable]
public class AchievementData
{
	public string name = string.Empty;
	public string nameLookup = string.Empty;
	public string descriptionLookup = string.Empty;
	public string imageName = string.Empty;
	public int pointsGain = 100;
	
	// the saved key we look for to see if the player has the achievement
	public string playerPrefsKey = string.Empty;
}

public class AchievementsEditor : MonoBehaviour
{
	private static AchievementsEditor _instance;
	
	public AchievementData[] achievements = new AchievementData[0];
	
	// singleton functions
	public static AchievementsEditor instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(AchievementsEditor)) as AchievementsEditor;
				if(_instance == null)
				{
					_instance = Instantiate(Resources.Load("Stimulate/EditMode/AchievementsEditor", typeof(AchievementsEditor))) as AchievementsEditor;
				}
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// A linear search that returns the first entry whose name matches exactly, or null when none
	/// does.
	/// </summary>
	public AchievementData GetAchievement(string name)
	{
		foreach(AchievementData data in achievements)
		{
			if(data.name == name)
			{
				return data;
			}
		}
		
		return null;
	}
}
