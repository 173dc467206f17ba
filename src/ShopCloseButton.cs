/*
 * Hides the shop with a click sound. While the tutorial runs, steps 11, 12 and 19 block closing.
 */
using UnityEngine;

public class ShopCloseButton : MonoBehaviour {
	
	public ShopGUI gui;
	
	private void OnClick() {
        if (TutorialController.instance.tutorialIsRunning) {
            if (TutorialController.instance.tutorialIndex == 11 || 
                TutorialController.instance.tutorialIndex == 12 || 
                TutorialController.instance.tutorialIndex == 19) {
                return;
            }
        }
        
        // At tutorial steps 13 and 20, closing the shop also advances the tutorial.
        if (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 13) {
            TutorialController.instance.MoveToNextTutorialSimple();
        } else if (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 20) {
            TutorialController.instance.MoveToNextTutorialSimple();
        }
	    // If no gui is assigned, it is looked up by object name.
	    if (gui == null)
	    {
	        gui = GameObject.Find("ShopGUI").GetComponent<ShopGUI>();
        }
        Sounds.get.PlayButtonClick();
	    gui.HideShop();	
	}
}
