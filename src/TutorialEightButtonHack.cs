/*
 * Advances the tutorial, then calls CraftingController's PressedRecipeButton with fixed arguments.
 */
using UnityEngine;

public class TutorialEightButtonHack : MonoBehaviour {
	void OnClick()
	{
		TutorialController.instance.MoveToNextTutorialSimple();
		GameObject.Find("CraftingController").GetComponent<CraftingController>().PressedRecipeButton(1, 0);
	}
}
