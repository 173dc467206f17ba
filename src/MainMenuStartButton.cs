/*
 * Wipes all PlayerPrefs, reloads the emptied save, then loads the City scene.
 */
using UnityEngine;

public class MainMenuStartButton : MonoBehaviour {

	void OnClick(){

		PlayerPrefs.DeleteAll();
		SaveController.instance.Load ();
		Sounds.get.PlayButtonClick();
		LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.City);
	}
}
