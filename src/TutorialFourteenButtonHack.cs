/*
 * Hides the Tutorial_14 object, then calls PressedRecipeButton with fixed arguments.
 */
using UnityEngine;

public class TutorialFourteenButtonHack : MonoBehaviour {
	void OnClick()
	{
		GameObject.Find("Tutorial_14").SetActive(false);
		GameObject.Find("CraftingController").GetComponent<CraftingController>().PressedRecipeButton(1, 0);
	}
}
