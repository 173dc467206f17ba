/*
 * Closes the crafting recipe popup with a click sound and finds CraftingGUI by name when no gui is
 * assigned.
 */
using UnityEngine;

public class RecipeInfoCloseButton : MonoBehaviour {
	
	public CraftingGUI gui;
	
	private void OnClick() {
        if (TutorialController.instance.tutorialIsRunning) {
            // At tutorial steps 9, 14 and 17 the tutorial advances before the popup closes.
            if (TutorialController.instance.tutorialIndex == 9 || TutorialController.instance.tutorialIndex == 14 ||
                TutorialController.instance.tutorialIndex == 17) {
                TutorialController.instance.MoveToNextTutorialSimple();
            }
        }
        
        if (gui == null)
		{
			gui = GameObject.Find("CraftingGUI").GetComponent<CraftingGUI>();
        }
        Sounds.get.PlayButtonClick();
		gui.HideRecipePopup();
	}
}
