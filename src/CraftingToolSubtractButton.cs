/*
 * Subtracts from the tool when pressed and reports the release to the controller.
 */
using UnityEngine;

public class CraftingToolSubtractButton : CraftingToolButton {
	
	protected override void OnPress(bool isPressed){
		if(isPressed){
			controller.ToolSubtract(toolType);
		}else{
			controller.ToolButtonReleased();
		}
		base.OnPress (isPressed);
	}
}
