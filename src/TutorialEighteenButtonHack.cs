/*
 * Opens the tool shop, plays a click sound, and advances the tutorial.
 */
using UnityEngine;

public class TutorialEighteenButtonHack : MonoBehaviour {
	
	void OnClick()
	{
		GameObject.Find("ShopGUI").GetComponent<ShopGUI>().ShowToolShop();	
		Sounds.get.PlayButtonClick();
		TutorialController.instance.MoveToNextTutorialSimple();
	}
}
