/*
 * Opens the recipe choice popup for this button's material, with a popup sound, when it is
 * clicked. Nothing happens if no gui is assigned. While the tutorial runs, only a Brick_1 click at
 * tutorial step 6 reacts: it reveals the tutorial's continue button, jumps it to additional page
 * 1, hides the indicator box and briefly hides the tutorial character and bubble before opening
 * the popup. All other clicks are ignored until the tutorial ends.
 */
using UnityEngine;
using System.Collections;

public class RecipeButton : MonoBehaviour {
    
    public BaseMaterialType material;
    public RecipeSelectionGUI gui;
    
    
    private void OnClick() {
        if (gui != null) {
            if (TutorialController.instance.tutorialIsRunning) {
                if (TutorialController.instance.tutorialIndex == 6 && material == BaseMaterialType.Brick_1) {
                    Sounds.get.PlayPopupOpening();
                    // Click on brick button
                    var tutorialObject = GameObject.Find("Tutorial_6");
                    var continueButtonGO = tutorialObject.transform.FindChild("SpeechBubble/ContinueButton").gameObject;
                    continueButtonGO.SetActive(true);
                    var continueButton = continueButtonGO.GetComponent<TutorialNextButtonSimple>();
                    continueButton.JumpToAdditionalPageIndex(1);
                    tutorialObject.transform.FindChild("IndicatorBox").gameObject.SetActive(false);
                    // The coroutine is started by name, so this string must match the method name
                    // TutorialDelay.
                    StartCoroutine("TutorialDelay");
                    gui.ShowRecipeChoicePopup(material);
                    
                }
            } else {
                Sounds.get.PlayPopupOpening();
                gui.ShowRecipeChoicePopup(material);
            }
        }
    }
    
    /// <summary>
    /// Hides the Max and SpeechBubble objects of Tutorial_6, waits Globals.tutorialShowDelayTime
    /// seconds, then shows them again; the sprite references are only used to reach their game
    /// objects.
    /// </summary>
    private IEnumerator TutorialDelay() {
        GameObject tutorialObject = GameObject.Find("Tutorial_6");
        UISprite[] sprites = new UISprite[2];
        sprites[0] = tutorialObject.transform.FindChild("Max").gameObject.GetComponent<UISprite>();
        sprites[1] = tutorialObject.transform.FindChild("SpeechBubble").gameObject.GetComponent<UISprite>();

        foreach (UISprite sprite in sprites) {
            sprite.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(Globals.tutorialShowDelayTime);
        
        foreach (UISprite sprite in sprites) {
            sprite.gameObject.SetActive(true);
        }
    }
}
