/*
 * Loads levelToLoad with a click sound. When leaving City, it saves the buildings before the load
 * starts.
 */
using UnityEngine;

public class SceneChangeButton : MonoBehaviour {

    public LevelLoader.LevelNames levelToLoad;
	
    private void OnClick() {
        // From City, going to RecipeSelection is blocked at tutorial steps 24, 25 and 26; other
        // targets still load.
        if (Application.loadedLevelName == "City" && levelToLoad == LevelLoader.LevelNames.RecipeSelection) { 
            if (TutorialController.instance.tutorialIndex == 24 || 
                TutorialController.instance.tutorialIndex == 25 || 
                TutorialController.instance.tutorialIndex == 26) {
                return;
            }
        }
        
        if (Application.loadedLevelName == "City") {
            City_GameController.instance.buildingController.SaveBuildings();
        }
        
        Sounds.get.PlayButtonClick();
        LevelLoader.instance.LoadLevel(levelToLoad);
    }
}
