/*
 * Clears the tutorial only when TutorialController reports a crafting-only tutorial.
 */
using UnityEngine;

public class TutorialTechnologyCompleteButtonHack : MonoBehaviour {
	void OnClick()
	{
		if(TutorialController.instance.craftingOnlyTutorial)
		{
			TutorialController.instance.ClearTutorial();
		}
	}
}
