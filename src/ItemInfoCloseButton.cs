/*
 * Closes the shop info popup with a click sound, finding ShopGUI if none is assigned.
 */
using UnityEngine;

public class ItemInfoCloseButton : MonoBehaviour {

	public ShopGUI gui;

	void OnClick(){
		if (gui == null)
			gui = GameObject.Find ("ShopGUI").GetComponent<ShopGUI>();

		Sounds.get.PlayButtonClick();
		gui.HideInfoPopup ();
	}
}
