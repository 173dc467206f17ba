/*
 * Plays a click sound, hides the crafting GUI's recipe popup, and advances the tutorial.
 */
using UnityEngine;

public class TutorialSeventeenButtonHack : MonoBehaviour {

	void OnClick()
	{
		CraftingGUI craftingGUI = GameObject.Find("CraftingGUI").GetComponent<CraftingGUI>();
		
		Sounds.get.PlayButtonClick();
		craftingGUI.HideRecipePopup();
		
		TutorialController.instance.MoveToNextTutorialSimple();
	}
}
