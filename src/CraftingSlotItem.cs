using UnityEngine;

/// <summary>
/// A material placed in a crafting slot; it can be dragged back to the inventory or sold on the
/// trash button.
/// </summary>
public class CraftingSlotItem : UIDragDropItem
{
	public BaseMaterialType material;

	private CraftingController _controller;

	private ShopGUI _shopGUI;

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

	protected override void Start()
	{
		base.Start();
	}

	private void OnClick()
	{
		this.shopGUI.ShowInfoPopup(this.material);
	}

	/// <summary>
	/// Repeats the non-clone release steps of the base item inline, so the sell and return branches
	/// can run before the item is reparented.
	/// </summary>
	protected override void OnDragDropRelease(GameObject surface)
	{
		this.shopGUI.HideSellLabelOnTrash();
		Sounds.get.PlayStopDragging();
		this.craftingGUI.HideCraftingSlotDropIndicator();
		bool flag = false;
		// While the tutorial runs, a wet clay brick may be neither sold nor returned, so it always
		// goes back to its slot.
		if (this.material == BaseMaterialType.Wet_ClayBrick && TutorialController.instance.tutorialIsRunning)
		{
			flag = true;
		}
		if (!this.cloneOnDrag)
		{
			// Clears the touch id held during the drag, using int.MinValue.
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
			// Sold items are destroyed here, but the code below still runs on this object during
			// the same call.
			if (surface != null && surface.gameObject.name == "TrashButton" && !flag)
			{
				this.controller.SellFromCrafting(this.material);
				this.craftingGUI.ShowMaterialShopButton();
				NGUITools.Destroy(base.gameObject);
			}
			// The container is found from the drop surface upward, so dropping onto a child of the
			// inventory still counts.
			UIDragDropContainer uIDragDropContainer = (!surface) ? null : NGUITools.FindInParents<UIDragDropContainer>(surface);
			if (uIDragDropContainer != null && uIDragDropContainer.gameObject.name == "InventoryContainer" && !flag)
			{
				// The second argument true is passed when an item goes back to the inventory from
				// a slot.
				this.controller.AddNewMaterial(this.material, true);
				this.craftingGUI.ShowMaterialShopButton();
				NGUITools.Destroy(base.gameObject);
			}
			else
			{
				this.craftingGUI.ShowMaterialShopButton();
				this.mTrans.parent = this.mParent;
			}
			// The parent is recorded again, so grid and table lookups use wherever the item ended
			// up.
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
		this.craftingGUI.ShowEmptyMaterialSlot();
		this.shopGUI.ShowSellLabelOnTrash();
		this.craftingGUI.ShowCraftingSlotDropIndicator();
		base.OnDragDropStart();
	}

	public void Setup(BaseMaterialType materialType)
	{
		this.material = materialType;
		BaseMaterial material = MaterialsController.get.GetMaterial(this.material);
		if (material != null)
		{
			base.gameObject.GetComponentInChildren<UILabel>().text = material.localizedName;
			base.gameObject.GetComponent<UISprite>().spriteName = material.iconName;
		}
	}

	public void FullSize()
	{
		base.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		base.transform.FindChild("Label").localScale = new Vector3(1f, 1f, 1f);
	}

	public void ReduceSize()
	{
		// The label is scaled up to offset the half-size parent: 0.5 × 1.8 = 0.9 of its full size.
		base.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		base.transform.FindChild("Label").localScale = new Vector3(1.8f, 1.8f, 1.8f);
	}

	public void ThirdSize()
	{
		// 0.4 × 2.4 = 0.96, which keeps the label near full size at a third of the slot scale.
		base.gameObject.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		base.transform.FindChild("Label").localScale = new Vector3(2.4f, 2.4f, 2.4f);
	}
}
