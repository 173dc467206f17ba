/*
 * Advances the tutorial, then calls PressedRecipeButton with different fixed arguments.
 */
using UnityEngine;

public class TutorialSixteenButtonHack : MonoBehaviour {
	void OnClick()
	{
		TutorialController.instance.MoveToNextTutorialSimple();
		GameObject.Find("CraftingController").GetComponent<CraftingController>().PressedRecipeButton(1, 2);
	}
}
