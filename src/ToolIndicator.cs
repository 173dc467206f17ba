using UnityEngine;

/// <summary>
/// Shows a tool's icon and a value given as text.
/// </summary>
public class ToolIndicator : MonoBehaviour
{
	public InteractionToolType toolType;

	private UISprite mySprite;

	private UILabel myLabel;

	public void Setup(InteractionToolType toolType, string sValue)
	{
		this.mySprite = base.gameObject.GetComponent<UISprite>();
		this.myLabel = base.gameObject.GetComponentInChildren<UILabel>();
		this.toolType = toolType;
		InteractionTool tool = InteractionToolsController.get.GetTool(toolType);
		this.mySprite.spriteName = tool.iconName;
		this.myLabel.text = sValue;
	}

	/// <summary>
	/// Works only after Setup, which caches the label.
	/// </summary>
	public void SetValue(string sValue)
	{
		this.myLabel.text = sValue;
	}
}
