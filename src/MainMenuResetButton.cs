/*
 * Deletes all PlayerPrefs and reloads the save state without leaving this screen.
 */
using UnityEngine;

public class MainMenuResetButton : MonoBehaviour {

	void OnClick(){
		Sounds.get.PlayButtonClick();
		PlayerPrefs.DeleteAll();
		SaveController.instance.Load ();
	}

}
