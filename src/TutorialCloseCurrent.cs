/*
 * Deactivates the object named by tutorialObjectName, warning when GameObject.Find, which skips
 * inactive objects, finds nothing.
 */
using UnityEngine;

public class TutorialCloseCurrent : MonoBehaviour {
	
	public string tutorialObjectName = string.Empty;
	
	void OnClick()
	{
		GameObject tutorialObject = GameObject.Find(tutorialObjectName);
		if(tutorialObject != null)
		{
			tutorialObject.SetActive(false);
		}
		else
		{
			Debug.LogWarning("couldn't find tutorial object with name " + tutorialObjectName);	
		}
	}
}
