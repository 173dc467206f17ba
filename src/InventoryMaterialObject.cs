using UnityEngine;

/// <summary>
/// A material in the inventory; it can be sold on the trash button, placed in a crafting slot, or
/// moved within the inventory.
/// </summary>
public class InventoryMaterialObject : UIDragDropItem
{
	public BaseMaterialType materialType;

	private CraftingController _controller;

	private ShopGUI _gui;

	private CraftingGUI _craftingGUI;

	private CraftingController controller
	{
		get
		{
			if (this._controller == null)
			{
				this._controller = GameObject.Find("CraftingController").GetComponent<CraftingController>();
			}
			return this._controller;
		}
		set
		{
			this._controller = value;
		}
	}

	private ShopGUI gui
	{
		get
		{
			if (this._gui == null)
			{
				this._gui = GameObject.Find("ShopGUI").GetComponent<ShopGUI>();
			}
			return this._gui;
		}
		set
		{
			this._gui = value;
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

	public void Setup(BaseMaterialType type)
	{
		this.materialType = type;
		BaseMaterial material = MaterialsController.get.GetMaterial(type);
		base.gameObject.GetComponentInChildren<UILabel>().text = material.localizedName;
		base.gameObject.GetComponent<UISprite>().spriteName = material.iconName;
		UIButton component = base.gameObject.GetComponent<UIButton>();
		component.normalSprite = (component.hoverSprite = (component.pressedSprite = material.iconName));
	}

	private void OnClick()
	{
		// Info popups are blocked during the whole tutorial, so clicks cannot interrupt its steps.
		if (TutorialController.instance.tutorialIsRunning)
		{
			return;
		}
		this.gui.ShowInfoPopup(this.materialType);
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		this.gui.HideSellLabelOnTrash();
		Sounds.get.PlayStopDragging();
		this.craftingGUI.HideCraftingSlotDropIndicator();
		if (!this.cloneOnDrag)
		{
			this.mTouchID = -2147483648;
			if (this.mButton != null)
			{
				this.mButton.isEnabled = true;
			}
			else if (this.mCollider != null)
			{
				this.mCollider.enabled = true;
			}
			else if (this.mCollider2D != null)
			{
				this.mCollider2D.enabled = true;
			}
			if (surface != null && surface.gameObject.name == "TrashButton")
			{
				// Tutorial step 12 advances when a material is sold from the inventory.
				if (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 12)
				{
					TutorialController.instance.MoveToNextTutorialSimple();
				}
				this.controller.SellFromInventory(this.materialType);
				NGUITools.Destroy(base.gameObject);
			}
			UIDragDropContainer uIDragDropContainer = (!surface) ? null : NGUITools.FindInParents<UIDragDropContainer>(surface);
			// Tool and shop containers refuse materials; dropping on them sends the item back to
			// its previous parent.
			if (uIDragDropContainer != null && uIDragDropContainer.gameObject.name != "ToolsContainer" && uIDragDropContainer.gameObject.name != "ShopContainer")
			{
				this.mTrans.parent = ((!(uIDragDropContainer.reparentTarget != null)) ? uIDragDropContainer.transform : uIDragDropContainer.reparentTarget);
				Vector3 localPosition = this.mTrans.localPosition;
				// z is reset to zero, so the reparented item stays on its panel's layer.
				localPosition.z = 0f;
				this.mTrans.localPosition = localPosition;
			}
			else
			{
				this.mTrans.parent = this.mParent;
			}
			// A crafting slot is also a container, so the item is reparented first and moved back
			// only if the slot rejects it.
			if (uIDragDropContainer != null && uIDragDropContainer.gameObject.name == "CraftingSlotBackgroundContainer")
			{
				// A successful slot placement destroys this item; the slot represents the material
				// from then on.
				if (this.controller.AddMaterialToSlot(this.materialType, true))
				{
					NGUITools.Destroy(base.gameObject);
					this.craftingGUI.ShowMaterialShopButton();
				}
				else
				{
					this.mTrans.parent = this.mParent;
				}
			}
			this.mParent = this.mTrans.parent;
			this.mGrid = NGUITools.FindInParents<UIGrid>(this.mParent);
			this.mTable = NGUITools.FindInParents<UITable>(this.mParent);
			if (this.mDragScrollView != null)
			{
				base.StartCoroutine(this.EnableDragScrollView());
			}
			NGUITools.MarkParentAsChanged(base.gameObject);
			if (this.mTable != null)
			{
				this.mTable.repositionNow = true;
			}
			if (this.mGrid != null)
			{
				this.mGrid.repositionNow = true;
			}
			this.OnDragDropEnd();
		}
		else
		{
			NGUITools.Destroy(base.gameObject);
		}
	}

	protected override void OnDragDropStart()
	{
		Sounds.get.PlayStartDragging();
		this.gui.ShowSellLabelOnTrash();
		this.craftingGUI.ShowCraftingSlotDropIndicator();
		base.OnDragDropStart();
	}
}
