/*
 * Shows a tool's icon with a text value; Setup must run before SetValue, because only Setup
 * fetches the label.
 */
using UnityEngine;

public class ToolIndicator : MonoBehaviour
{
	public InteractionToolType toolType;

	private UISprite mySprite;

	private UILabel myLabel;

	public void Setup(InteractionToolType toolType, string sValue)
	{
		mySprite = GetComponent<UISprite>();
		myLabel = GetComponentInChildren<UILabel>();
		this.toolType = toolType;
		InteractionTool tool = InteractionToolsController.get.GetTool(toolType);
		mySprite.spriteName = tool.iconName;
		myLabel.text = sValue;
	}

	public void SetValue(string sValue)
	{
		myLabel.text = sValue;
	}
}
