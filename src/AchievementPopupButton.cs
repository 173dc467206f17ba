/*
 * On click, shows the stored achievement through the GUI object of the loaded scene; scenes other
 * than City and Crafting ignore the click.
 */
using UnityEngine;

public class AchievementPopupButton : MonoBehaviour {

	AchievementData data;

	public void Setup(AchievementData data){
		this.data = data;
	}
	
	void OnClick(){
		if (Application.loadedLevelName == "City") {
			GameObject.Find("CityGUI").GetComponent<CityGUI>().ShowSpecificAchievement(data);
		}else if(Application.loadedLevelName == "Crafting"){
			GameObject.Find ("CraftingGUI").GetComponent<CraftingGUI> ().ShowSpecificAchievement (data);
		}
	}
}
