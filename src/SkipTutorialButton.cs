/*
 * Clears the tutorial state when the button is clicked.
 */
using UnityEngine;

public class SkipTutorialButton : MonoBehaviour {
	
	private void OnClick() {
        TutorialController.instance.ClearTutorial();
    }
}
