/*
 * Buys a material or adds a tool in the crafting scene when clicked, then closes the purchase
 * popup.
 */
using UnityEngine;

public class CraftingItemPurchaseButton : MonoBehaviour {

	CraftingController crafting;
	GameObject myPanel;
	public BaseMaterialType materialType;
	public InteractionToolType toolType;

	/// <summary>
	/// Each SetType clears the other type, so only one branch of OnClick runs.
	/// </summary>
	public void SetType(BaseMaterialType type){
		toolType = InteractionToolType.Undefined;
		materialType = type;
	}

	public void SetType(InteractionToolType type){
		materialType = BaseMaterialType.Undefined;
		toolType = type;
	}
	
	void OnClick(){
		if (crafting == null) {
			crafting = GameObject.Find ("CraftingController").GetComponent<CraftingController> ();
		}

		if(materialType != BaseMaterialType.Undefined){
			BaseMaterial material = MaterialsController.get.GetMaterial(materialType);
			crafting.IncreaseCost(material.cost);
			Sounds.get.PlayPurchaseSound();
			crafting.AddNewMaterial(materialType);
		}else if(toolType != InteractionToolType.Undefined){
			// Tools are added without raising the crafting cost.
			crafting.AddNewTool(toolType);
		}

		// The panel is cached because GameObject.Find cannot locate it again once it has been
		// deactivated.
		if (myPanel == null) {
			myPanel = GameObject.Find ("ShopItemPurchasePopupPanel");
		}
		myPanel.SetActive (false);
	}
}
