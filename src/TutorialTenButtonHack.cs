/*
 * Advances the tutorial, then opens the material shop through ShopGUI.
 */
using UnityEngine;

public class TutorialTenButtonHack : MonoBehaviour {
	void OnClick()
	{
		TutorialController.instance.MoveToNextTutorialSimple();
		GameObject.Find("ShopGUI").GetComponent<ShopGUI>().ShowMaterialShop();
	}
}
