/*
 * Gives lazy static access to one tool registry, loaded from Resources on first use, and looks up
 * tools by their type.
 */
using UnityEngine;

public class InteractionToolsController : MonoBehaviour
{
	
	public InteractionTool[] tools = new InteractionTool[0];
	
	private static InteractionToolsController instance = null;
	public static InteractionToolsController get
	{
		get {
			if(instance == null)
			{
				// Resources.Load returns the asset's component without instantiating it, and the
				// result is cached so later calls skip the load.
				instance = Resources.Load("Stimulate/EditMode/InteractionToolsController", typeof(InteractionToolsController)) as InteractionToolsController;
			}
			return instance;
		}			
	}
	
	/// <summary>
	/// Returns the first tool whose type matches, or logs a warning and returns null.
	/// </summary>
	public InteractionTool GetTool(InteractionToolType type)
	{
		for(int i = 0; i < tools.Length; i++)
		{
			if(tools[i].type == type)
			{
				return tools[i];
			}
		}
		
		Debug.LogWarning("Couldn't find tool " + type);
		
		return null;
	}
}
