/*
 * Loads the main menu with a click sound, ignoring clicks while the tutorial runs.
 */
using UnityEngine;

public class GoToMenuButton : MonoBehaviour {

	void OnClick(){
		
		if(TutorialController.instance.tutorialIsRunning){
			return;
		}

		Sounds.get.PlayButtonClick();
		LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.MainMenu);
	}
}
