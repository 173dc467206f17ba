using System;
using UnityEngine;

/// <summary>
/// Shop entry for one tool; dragging it into the tool area buys it.
/// </summary>
public class CraftingToolObject : UIDragDropItem
{
	public InteractionToolType toolType;

	public GameObject priceObject;

	private ShopGUI _shopGUI;

	private CraftingController _craftingController;

	private CraftingGUI _craftingGUI;

	private ShopGUI shopGUI
	{
		get
		{
			if (this._shopGUI == null)
			{
				this._shopGUI = GameObject.Find("ShopGUI").GetComponent<ShopGUI>();
			}
			return this._shopGUI;
		}
		set
		{
			this._shopGUI = value;
		}
	}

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

	private void OnClick()
	{
		this.shopGUI.ShowBuyPopup(this.toolType, false);
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		this.ShowPriceLabel();
		Sounds.get.PlayStopDragging();
		this.craftingGUI.HideToolInteractions();
		// The name check uses Contains, so any inventory tool prefab clone counts as a target.
		if (surface != null && (surface.gameObject.name == "ToolsContainer" || surface.gameObject.name.Contains("InventoryToolPrefab(Clone)")))
		{
			// Tutorial step 19 advances only when the tool bought is Time.
			if (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 19 && this.craftingController.dragTool == InteractionToolType.Time)
			{
				TutorialController.instance.MoveToNextTutorialSimple();
			}
			this.craftingController.AddNewTool(this.craftingController.dragTool);
			// The controller receives the tool before the purchase is charged; the feedback shows
			// the cost as a negative amount.
			this.shopGUI.PurchaseTool(this.craftingController.dragTool);
			InteractionTool tool = InteractionToolsController.get.GetTool(this.craftingController.dragTool);
			GfxFeedback.get.AddMoneyFeedback(-tool.cost, base.transform.position);
		}
		base.OnDragDropRelease(surface);
	}

	protected override void OnDragDropStart()
	{
		Sounds.get.PlayStartDragging();
		this.HidePricelabel();
		this.craftingGUI.ShowEmptyToolSlot();
		base.OnDragDropStart();
	}

	public void HidePricelabel()
	{
		this.priceObject.SetActive(false);
	}

	public void SetupTool(InteractionToolType toolType)
	{
		this.toolType = toolType;
		InteractionTool tool = InteractionToolsController.get.GetTool(toolType);
		base.gameObject.GetComponent<UISprite>().spriteName = tool.iconName;
		base.gameObject.transform.FindChild("Name").gameObject.GetComponent<UILabel>().text = string.Empty;
		base.gameObject.transform.FindChild("CostBackground/CostValue").gameObject.GetComponent<UILabel>().text = tool.cost.ToString();
		UIButton component = base.gameObject.GetComponent<UIButton>();
		component.normalSprite = (component.hoverSprite = (component.pressedSprite = tool.iconName));
		this.cloneOnDrag = true;
		// Sets the state at once, so the entry does not show as buyable for a frame before Update
		// runs.
		this.SetButtonState();
	}

	public void ShowPriceLabel()
	{
		this.priceObject.SetActive(true);
	}

	protected override void StartDragging()
	{
		this.craftingController.dragTool = this.toolType;
		base.StartDragging();
	}

	private void SetButtonState()
	{
		if (base.transform.parent != null && base.transform.parent.gameObject.name == "ShopItemsGrid")
		{
			// A tool can be bought only once, and only while a tool slot is free.
			base.gameObject.GetComponent<UIButton>().isEnabled = (!this.craftingController.HasTool(this.toolType) && !this.craftingController.ToolSlotsFull());
		}
	}

	protected override void Update()
	{
		this.SetButtonState();
		base.Update();
	}
}
