/*
 * Shows one achievement's icon, with a locked overlay while it is not unlocked, and on click asks
 * whichever screen set it up to display that achievement. Each Setup overload stores one screen
 * reference, and OnClick calls every stored reference that is not null.
 */
using UnityEngine;

public class AchievementButton : MonoBehaviour {

	AchievementData data;

	MainMenuGUI mm;
	CityGUI cg;
	CraftingGUI crg;

	public void Setup(AchievementData data, MainMenuGUI mm){
		this.data = data;
		this.mm = mm;

		gameObject.transform.FindChild ("AchievementSprite").GetComponent<UISprite>().spriteName = data.imageName;

		// Unlock state is read only here, so the overlay keeps its state until Setup runs again.
		bool hasUnlocked = AchievementsController.instance.HasUnlocked(data);

		gameObject.transform.FindChild ("LockedAchievementSprite").gameObject.SetActive(!hasUnlocked);
	}

	public void Setup(AchievementData data, CityGUI cg){
		this.data = data;
		this.cg = cg;

		gameObject.transform.FindChild ("AchievementSprite").GetComponent<UISprite>().spriteName = data.imageName;
		
		bool hasUnlocked = AchievementsController.instance.HasUnlocked(data);
		
		gameObject.transform.FindChild ("LockedAchievementSprite").gameObject.SetActive(!hasUnlocked);
	}

	public void Setup(AchievementData data, CraftingGUI crg){
		this.data = data;
		this.crg = crg;

		gameObject.transform.FindChild ("AchievementSprite").GetComponent<UISprite>().spriteName = data.imageName;
		
		bool hasUnlocked = AchievementsController.instance.HasUnlocked(data);
		
		gameObject.transform.FindChild ("LockedAchievementSprite").gameObject.SetActive(!hasUnlocked);
	}

	/// <summary>
	/// A button set up once has exactly one non-null screen, so one screen shows the achievement.
	/// </summary>
	void OnClick(){
		if (mm != null)
			mm.ShowSpecificAchievement (data);
		if (cg != null)
			cg.ShowSpecificAchievement (data);
		if (crg != null)
			crg.ShowSpecificAchievement (data);
	}
}
