/*
 * Represents a material offered in the crafting shop, which the player can click for a buy popup
 * or drag into the inventory to buy. Dragging moves a copy; StartDragging stores the material type
 * on the CraftingController, and the drop handler reads it back from there to charge the cost and
 * add the material. Every frame the item disables its button while it sits in the shop grid and
 * the controller reports the material slots full.
 */
using UnityEngine;

public class CraftingMaterialObject : UIDragDropItem
{
	private BaseMaterialType materialType;

	private ShopGUI shopGUI;

	public GameObject priceObject;

	private CraftingController _craftingController;

	private CraftingGUI _craftingGUI;

	/// <summary>
	/// Found by scene object name on first use and cached; the lookup runs again whenever the
	/// cached reference is null.
	/// </summary>
	private CraftingController craftingController
	{
		get
		{
			if (_craftingController == null)
			{
				_craftingController = GameObject.Find("CraftingController").GetComponent<CraftingController>();
			}
			return _craftingController;
		}
		set
		{
			_craftingController = value;
		}
	}

	private CraftingGUI craftingGUI
	{
		get
		{
			if (_craftingGUI == null)
			{
				_craftingGUI = GameObject.Find("CraftingGUI").GetComponent<CraftingGUI>();
			}
			return _craftingGUI;
		}
		set
		{
			_craftingGUI = value;
		}
	}

	private void OnClick()
	{
		if (shopGUI == null)
		{
			shopGUI = GameObject.Find("ShopGUI").GetComponent<ShopGUI>();
		}
		shopGUI.ShowBuyPopup(materialType, false);
	}

	/// <summary>
	/// Only a drop on the inventory container or on an existing inventory material counts as a
	/// purchase; any other surface just ends the drag. Tutorial step 11 advances after such a
	/// purchase.
	/// </summary>
	protected override void OnDragDropRelease(GameObject surface)
	{
		ShowPriceLabel();
		Sounds.get.PlayStopDragging();
		if (surface != null && (surface.name == "InventoryContainer" || surface.name == "InventoryMaterialPrefab(Clone)"))
		{
			// Reads the dragMaterial stored in StartDragging, not this item's own field.
			BaseMaterial material = MaterialsController.get.GetMaterial(craftingController.dragMaterial);
			craftingController.IncreaseCost(material.cost);
			Sounds.get.PlayPurchaseSound();
			craftingController.AddNewMaterial(craftingController.dragMaterial);
			GfxFeedback.get.AddMoneyFeedback(-material.cost, transform.position);
			if (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 11)
			{
				TutorialController.instance.MoveToNextTutorialSimple();
			}
		}
		craftingGUI.HideMaterialInteractions();
		base.OnDragDropRelease(surface);
	}

	protected override void OnDragDropStart()
	{
		Sounds.get.PlayStartDragging();
		HidePricelabel();
		craftingGUI.ShowEmptyMaterialSlot();
		base.OnDragDropStart();
	}

	public void HidePricelabel()
	{
		priceObject.SetActive(false);
	}

	public void SetupMaterial(BaseMaterialType materialType)
	{
		this.materialType = materialType;
		BaseMaterial material = MaterialsController.get.GetMaterial(materialType);
		GetComponent<UISprite>().spriteName = material.iconName;
		transform.FindChild("Name").gameObject.GetComponent<UILabel>().text = material.localizedName;
		transform.FindChild("CostBackground/CostValue").gameObject.GetComponent<UILabel>().text = material.cost.ToString();
		UIButton button = GetComponent<UIButton>();
		button.normalSprite = button.hoverSprite = button.pressedSprite = material.iconName;
		// The shop item stays in place and a copy is dragged.
		cloneOnDrag = true;
	}

	public void ShowPriceLabel()
	{
		priceObject.SetActive(true);
	}

	protected override void StartDragging()
	{
		craftingController.dragMaterial = materialType;
		base.StartDragging();
	}

	private void SetButtonState()
	{
		// Only items parented to the shop grid are toggled, so copies placed elsewhere keep their
		// button state.
		if (transform.parent != null && transform.parent.gameObject.name == "ShopItemsGrid")
		{
			GetComponent<UIButton>().isEnabled = !craftingController.MaterialsSlotsFull();
		}
	}

	protected override void Update()
	{
		SetButtonState();
		base.Update();
	}
}
