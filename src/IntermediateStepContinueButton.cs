/*
 * Closes the crafting intermediate-step popup with a click sound, finding CraftingGUI by name if
 * none is assigned.
 */
using UnityEngine;

public class IntermediateStepContinueButton : MonoBehaviour {

	public CraftingGUI gui;

	void OnClick(){
		if (gui == null)
			gui = GameObject.Find ("CraftingGUI").GetComponent<CraftingGUI>();

		Sounds.get.PlayButtonClick();
		gui.HideIntermediateStepPopup ();
	}
}
