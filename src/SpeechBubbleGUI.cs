using UnityEngine;

/// <summary>
/// City UI layer that holds the residents' speech bubbles.
/// </summary>
public class SpeechBubbleGUI : MonoBehaviour
{
	#region Singleton
	private static SpeechBubbleGUI _instance;
	public static SpeechBubbleGUI instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(SpeechBubbleGUI)) as SpeechBubbleGUI;
			}
			return _instance;
		}
	}
	#endregion

	public GameObject speechBubbleWidgetPrefab;

	/// <summary>
	/// Places the new bubble at the UI point over the given world position.
	/// </summary>
	public SpeechBubbleWidget AddSpeechBubbleWidgetWorld(Vector2 worldPosition)
	{
		GameObject go = NGUITools.AddChild(gameObject, speechBubbleWidgetPrefab);
		go.transform.position = MainCamera.instance.WorldPositionFromCameraToCamera(UICamera.mainCamera, worldPosition);
		return go.GetComponent<SpeechBubbleWidget>();
	}
}
