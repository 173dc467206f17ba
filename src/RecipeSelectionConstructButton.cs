/*
 * Stores targetTechnology as the crafting target and loads the Crafting scene; Undefined does
 * nothing.
 */
using UnityEngine;

public class RecipeSelectionConstructButton : MonoBehaviour {
    
    public BaseMaterialType targetTechnology;
    
    private void OnClick() {
        if (targetTechnology != BaseMaterialType.Undefined) {
            // Brick_1 starts the crafting-only tutorial first, except during tutorial step 6.
            if (targetTechnology == BaseMaterialType.Brick_1 && TutorialController.instance.tutorialIndex != 6) {
                TutorialController.instance.StartCraftingOnlyTutorial();
            }
            
            Sounds.get.PlayConstructButtonClick();
            ProgressionController.get.craftingTarget = targetTechnology;
            LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.Crafting);
        }
    }
}
