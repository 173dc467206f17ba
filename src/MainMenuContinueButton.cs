/*
 * Clears any tutorial state and loads the City scene with a click sound.
 */
using UnityEngine;

public class MainMenuContinueButton : MonoBehaviour {

	void OnClick(){
		Sounds.get.PlayButtonClick();
		TutorialController.instance.ClearTutorial();
		LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.City);
	}
}
