/*
 * Hides the shop's buy popup with a click sound, finding ShopGUI by name if needed.
 */
using UnityEngine;

public class ShopItemInfoCloseButton : MonoBehaviour {
	
	public ShopGUI gui;
	
	private void OnClick() {
		if( gui == null)
		{
			gui = GameObject.Find("ShopGUI").GetComponent<ShopGUI>();
        }
        Sounds.get.PlayButtonClick();
		gui.HideBuyPopup();
	}
}
