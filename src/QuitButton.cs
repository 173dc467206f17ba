/*
 * Clicking plays the button sound, then quits the running application.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour {

	void OnClick(){
		Sounds.get.PlayButtonClick();
		Application.Quit();
	}
}
