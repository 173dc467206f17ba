/*
 * Advances the tutorial one step through TutorialController.MoveToNextTutorialSimple.
 */
using UnityEngine;

public class TutorialTwentyThreeButtonHack : MonoBehaviour {
	
	void OnClick()
	{
		TutorialController.instance.MoveToNextTutorialSimple();
	}
}
