/*
 * Resets the tool through the controller when pressed; release does nothing extra.
 */
using UnityEngine;

public class CraftingToolResetButton : CraftingToolButton {
	
	protected override void OnPress(bool isPressed){
		if(isPressed){
			controller.ToolReset(toolType);
		}
		base.OnPress (isPressed);
	}
}
