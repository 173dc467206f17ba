/*
 * Represents a tool offered in the crafting shop; clicking opens its buy popup and dragging a copy
 * onto the tool area buys it. StartDragging stores the tool type on the CraftingController and the
 * drop handler reads it back from there. The button is enabled only while the tool is not owned
 * and a tool slot is free, checked once in SetupTool and again every frame.
 */
using System;
using UnityEngine;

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
			if (_shopGUI == null)
			{
				_shopGUI = GameObject.Find("ShopGUI").GetComponent<ShopGUI>();
			}
			return _shopGUI;
		}
		set
		{
			_shopGUI = value;
		}
	}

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
		shopGUI.ShowBuyPopup(toolType, false);
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		ShowPriceLabel();
		Sounds.get.PlayStopDragging();
		craftingGUI.HideToolInteractions();
		// A drop counts as a purchase on the tools container or on any surface whose name contains
		// the inventory tool prefab name; other surfaces only end the drag.
		if (surface != null && (surface.name == "ToolsContainer" || surface.name.Contains("InventoryToolPrefab(Clone)")))
		{
			// Tutorial step 19 advances only when the tool being bought is Time.
			if (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 19 && craftingController.dragTool == InteractionToolType.Time)
			{
				TutorialController.instance.MoveToNextTutorialSimple();
			}
			// The controller receives the tool, the shop records the purchase, and the money
			// feedback shows the negated cost at this item's position.
			craftingController.AddNewTool(craftingController.dragTool);
			shopGUI.PurchaseTool(craftingController.dragTool);
			InteractionTool tool = InteractionToolsController.get.GetTool(craftingController.dragTool);
			GfxFeedback.get.AddMoneyFeedback(-tool.cost, transform.position);
		}
		base.OnDragDropRelease(surface);
	}

	protected override void OnDragDropStart()
	{
		Sounds.get.PlayStartDragging();
		HidePricelabel();
		craftingGUI.ShowEmptyToolSlot();
		base.OnDragDropStart();
	}

	public void HidePricelabel()
	{
		priceObject.SetActive(false);
	}

	public void SetupTool(InteractionToolType toolType)
	{
		this.toolType = toolType;
		InteractionTool tool = InteractionToolsController.get.GetTool(toolType);
		GetComponent<UISprite>().spriteName = tool.iconName;
		// Tools show no name, only the icon and the cost.
		transform.FindChild("Name").gameObject.GetComponent<UILabel>().text = string.Empty;
		transform.FindChild("CostBackground/CostValue").gameObject.GetComponent<UILabel>().text = tool.cost.ToString();
		UIButton button = GetComponent<UIButton>();
		button.normalSprite = button.hoverSprite = button.pressedSprite = tool.iconName;
		cloneOnDrag = true;
		// Sets the enabled state right away instead of waiting for the first Update.
		SetButtonState();
	}

	public void ShowPriceLabel()
	{
		priceObject.SetActive(true);
	}

	protected override void StartDragging()
	{
		craftingController.dragTool = toolType;
		base.StartDragging();
	}

	private void SetButtonState()
	{
		if (transform.parent != null && transform.parent.gameObject.name == "ShopItemsGrid")
		{
			// Disabled when the tool is already owned or no tool slot is free.
			GetComponent<UIButton>().isEnabled = (!craftingController.HasTool(toolType) && !craftingController.ToolSlotsFull());
		}
	}

	protected override void Update()
	{
		SetButtonState();
		base.Update();
	}
}
