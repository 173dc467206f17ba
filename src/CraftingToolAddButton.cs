using UnityEngine;

public class CraftingToolAddButton : CraftingToolButton {

	protected override void OnPress(bool isPressed){
		
		// With only a one-shot sound it plays that; if a loop sound exists the one-shot is passed
		// along with it.
		if(isPressed){
			if(t.oneShotSound != null && t.loopSound == null)
				Sounds.get.PlayOneShotToolSound(t.oneShotSound);
			else if(t.loopSound != null)
				Sounds.get.PlayToolSound(t.oneShotSound,t.loopSound);

			controller.ToolAdd(tool);
		}else{
			// Release is forwarded so the controller can stop what the press started.
			controller.ToolButtonReleased();
		}
		base.OnPress (isPressed);
	}
}
