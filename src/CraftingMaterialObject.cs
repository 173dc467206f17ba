using UnityEngine;

/// <summary>
/// Shop entry for one material; dragging a clone onto the inventory buys it, clicking opens the buy
/// popup.
/// </summary>
public class CraftingMaterialObject : UIDragDropItem
{
	private BaseMaterialType materialType;

	private ShopGUI shopGUI;

	public GameObject priceObject;

	private CraftingController _craftingController;

	private CraftingGUI _craftingGUI;

	private CraftingController craftingController
	{
		get
		{
			if (this._craftingController == null)
			{
				this._craftingController = GameObject.Find("CraftingController").GetComponent<CraftingController>();
			}
			return this._craftingController;
		}
		set
		{
			this._craftingController = value;
		}
	}

	private CraftingGUI craftingGUI
	{
		get
		{
			if (this._craftingGUI == null)
			{
				this._craftingGUI = GameObject.Find("CraftingGUI").GetComponent<CraftingGUI>();
			}
			return this._craftingGUI;
		}
		set
		{
			this._craftingGUI = value;
		}
	}

	public CraftingMaterialObject()
	{
	}

	private void OnClick()
	{
		if (this.shopGUI == null)
		{
			this.shopGUI = GameObject.Find("ShopGUI").GetComponent<ShopGUI>();
		}
		this.shopGUI.ShowBuyPopup(this.materialType, false);
	}

	/// <summary>
	/// The price label is restored first because OnDragDropStart hid it, and it must come back
	/// whether or not the drop buys anything.
	/// </summary>
	protected override void OnDragDropRelease(GameObject surface)
	{
		this.ShowPriceLabel();
		Sounds.get.PlayStopDragging();
		// A drop counts as a purchase when it lands on the inventory container itself or on an
		// inventory item already inside it.
		if (surface != null && (surface.gameObject.name == "InventoryContainer" || surface.gameObject.name == "InventoryMaterialPrefab(Clone)"))
		{
			// The material comes from the controller's dragMaterial, set in StartDragging, not
			// from this object's own field.
			BaseMaterial material = MaterialsController.get.GetMaterial(this.craftingController.dragMaterial);
			this.craftingController.IncreaseCost(material.cost);
			Sounds.get.PlayPurchaseSound();
			this.craftingController.AddNewMaterial(this.craftingController.dragMaterial);
			GfxFeedback.get.AddMoneyFeedback(-material.cost, base.transform.position);
			// Tutorial step 11 advances only on a purchase made by dragging into the inventory.
			if (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 11)
			{
				TutorialController.instance.MoveToNextTutorialSimple();
			}
		}
		this.craftingGUI.HideMaterialInteractions();
		// The base release runs last; with cloneOnDrag set, the dragged copy is the one released
		// here.
		base.OnDragDropRelease(surface);
	}

	protected override void OnDragDropStart()
	{
		Sounds.get.PlayStartDragging();
		this.HidePricelabel();
		this.craftingGUI.ShowEmptyMaterialSlot();
		base.OnDragDropStart();
	}

	public void HidePricelabel()
	{
		this.priceObject.SetActive(false);
	}

	public void SetupMaterial(BaseMaterialType materialType)
	{
		this.materialType = materialType;
		BaseMaterial material = MaterialsController.get.GetMaterial(materialType);
		base.gameObject.GetComponent<UISprite>().spriteName = material.iconName;
		base.gameObject.transform.FindChild("Name").gameObject.GetComponent<UILabel>().text = material.localizedName;
		base.gameObject.transform.FindChild("CostBackground/CostValue").gameObject.GetComponent<UILabel>().text = material.cost.ToString();
		UIButton component = base.gameObject.GetComponent<UIButton>();
		component.normalSprite = (component.hoverSprite = (component.pressedSprite = material.iconName));
		// Dragging then moves a clone, so the shop entry stays in its grid.
		this.cloneOnDrag = true;
	}

	public void ShowPriceLabel()
	{
		this.priceObject.SetActive(true);
	}

	protected override void StartDragging()
	{
		// Recorded before the base drag starts, so the drop handler can read which material is in
		// flight.
		this.craftingController.dragMaterial = this.materialType;
		base.StartDragging();
	}

	/// <summary>
	/// Only entries inside the shop grid are gated; they are disabled while every material slot is
	/// full.
	/// </summary>
	private void SetButtonState()
	{
		if (base.transform.parent != null && base.transform.parent.gameObject.name == "ShopItemsGrid")
		{
			base.gameObject.GetComponent<UIButton>().isEnabled = !this.craftingController.MaterialsSlotsFull();
		}
	}

	protected override void Update()
	{
		this.SetButtonState();
		base.Update();
	}
}
