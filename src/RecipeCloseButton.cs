/*
 * Closes the recipe choice popup with a click sound and finds the gui by object name if none is
 * assigned.
 */
using UnityEngine;

public class RecipeCloseButton : MonoBehaviour {
	
	public RecipeSelectionGUI gui;
	
	private void OnClick() {
        // Tutorial steps 6 and 7 block closing, checked whether or not the tutorial is running.
        if (TutorialController.instance.tutorialIndex == 6 || TutorialController.instance.tutorialIndex == 7)
            return;
        if (gui == null)
		{
			gui = GameObject.Find("RecipeSelectionGUI").GetComponent<RecipeSelectionGUI>();
        }
        Sounds.get.PlayButtonClick();
		gui.HideRecipeChoicePopup();
	}
}
