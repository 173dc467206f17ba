/*
 * Deactivates the Tutorial_9 object, found by its name in the scene.
 */
using UnityEngine;

public class TutorialNineButtonHack : MonoBehaviour {
	void OnClick()
	{
		GameObject.Find("Tutorial_9").SetActive(false);
	}
}
