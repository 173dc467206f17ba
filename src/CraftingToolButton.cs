using UnityEngine;

/// <summary>
/// Base class for crafting tool buttons; Setup must be called before a press so toolType and tool are set.
/// </summary>
public class CraftingToolButton : UIButton {

	protected InteractionToolType toolType;
	protected InteractionTool tool;

	protected CraftingController _controller;
	protected CraftingController controller{
		get{
			// Found by name the first time it is used, then cached.
			if(_controller == null)
				_controller = GameObject.Find ("CraftingController").GetComponent<CraftingController>();
			return _controller;
		}set{
			_controller = value;
		}
	}

	public void Setup(InteractionToolType type){
		toolType = type;
		tool = InteractionToolsController.get.GetTool (type);
	}
}
