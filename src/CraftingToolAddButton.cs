/*
 * Plays the tool's sound and adds to the tool when pressed, and tells the controller when the
 * press ends.
 */
using UnityEngine;

public class CraftingToolAddButton : CraftingToolButton {

	protected override void OnPress(bool isPressed){
		
		if(isPressed){
			// A loop sound takes priority; the one-shot sound plays alone only when there is no
			// loop.
			if(tool.oneShotSound != null && tool.loopSound == null)
				Sounds.get.PlayOneShotToolSound(tool.oneShotSound);
			else if(tool.loopSound != null)
				Sounds.get.PlayToolSound(tool.oneShotSound,tool.loopSound);

			controller.ToolAdd(toolType);
		}else{
			controller.ToolButtonReleased();
		}
		base.OnPress (isPressed);
	}
}
