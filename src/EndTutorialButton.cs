/*
 * Ends the whole tutorial through TutorialController's shared instance.
 */
using UnityEngine;

public class EndTutorialButton : MonoBehaviour {
	
	void OnClick()
	{
		TutorialController.instance.ClearTutorial();
	}
}
