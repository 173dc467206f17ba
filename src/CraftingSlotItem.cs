/*
 * Handles a material sitting in a crafting slot: a click opens its info popup, and dragging can
 * sell it on the trash button or move it back to the inventory. Its release handler repeats the
 * base drag-release steps itself instead of calling the base method, so it decides where the item
 * ends up. The three size methods rescale the item and counter-scale its label for different slot
 * layouts.
 */
using UnityEngine;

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
			if (_controller == null)
			{
				_controller = GameObject.Find("CraftingController").GetComponent<CraftingController>();
			}
			return _controller;
		}
		set
		{
			_controller = value;
		}
	}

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

	protected override void Start()
	{
		base.Start();
	}

	private void OnClick()
	{
		shopGUI.ShowInfoPopup(material);
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		shopGUI.HideSellLabelOnTrash();
		Sounds.get.PlayStopDragging();
		craftingGUI.HideCraftingSlotDropIndicator();
		bool keepInSlot = false;
		// While the tutorial runs, a wet clay brick cannot be sold or returned and snaps back to
		// its slot.
		if (material == BaseMaterialType.Wet_ClayBrick && TutorialController.instance.tutorialIsRunning)
		{
			keepInSlot = true;
		}
		if (!cloneOnDrag)
		{
			// Clears the active touch and re-enables whichever of button, collider or 2D collider
			// exists, as the base release does.
			mTouchID = int.MinValue;
			if (mButton != null)
			{
				mButton.isEnabled = true;
			}
			else if (mCollider != null)
			{
				mCollider.enabled = true;
			}
			else if (mCollider2D != null)
			{
				mCollider2D.enabled = true;
			}
			if (surface != null && surface.name == "TrashButton" && !keepInSlot)
			{
				// Selling goes through the crafting controller, after which this item is
				// destroyed.
				controller.SellFromCrafting(material);
				craftingGUI.ShowMaterialShopButton();
				NGUITools.Destroy(gameObject);
			}
			UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
			if (container != null && container.gameObject.name == "InventoryContainer" && !keepInSlot)
			{
				// Moves the material back into the inventory through the controller, then destroys
				// this object.
				controller.AddNewMaterial(material, true);
				craftingGUI.ShowMaterialShopButton();
				NGUITools.Destroy(gameObject);
			}
			else
			{
				craftingGUI.ShowMaterialShopButton();
				// Any other drop, including no surface at all, returns the item to the parent it
				// had when the drag began.
				mTrans.parent = mParent;
			}
			// Recomputes parent, grid and table from the current parent and marks them for
			// repositioning so the layout is rebuilt.
			mParent = mTrans.parent;
			mGrid = NGUITools.FindInParents<UIGrid>(mParent);
			mTable = NGUITools.FindInParents<UITable>(mParent);
			if (mDragScrollView != null)
			{
				StartCoroutine(EnableDragScrollView());
			}
			NGUITools.MarkParentAsChanged(gameObject);
			if (mTable != null)
			{
				mTable.repositionNow = true;
			}
			if (mGrid != null)
			{
				mGrid.repositionNow = true;
			}
			OnDragDropEnd();
		}
		else
		{
			// With cloneOnDrag set, this object is the dragged copy and is simply destroyed.
			NGUITools.Destroy(gameObject);
		}
	}

	protected override void OnDragDropStart()
	{
		Sounds.get.PlayStartDragging();
		craftingGUI.ShowEmptyMaterialSlot();
		shopGUI.ShowSellLabelOnTrash();
		craftingGUI.ShowCraftingSlotDropIndicator();
		base.OnDragDropStart();
	}

	public void Setup(BaseMaterialType materialType)
	{
		material = materialType;
		BaseMaterial baseMaterial = MaterialsController.get.GetMaterial(material);
		// If the material is not found, the label and sprite keep their previous values.
		if (baseMaterial != null)
		{
			gameObject.GetComponentInChildren<UILabel>().text = baseMaterial.localizedName;
			gameObject.GetComponent<UISprite>().spriteName = baseMaterial.iconName;
		}
	}

	public void FullSize()
	{
		transform.localScale = new Vector3(1f, 1f, 1f);
		transform.FindChild("Label").localScale = new Vector3(1f, 1f, 1f);
	}

	public void ReduceSize()
	{
		// The label is counter-scaled: 0.5 × 1.8 gives an effective label scale of 0.9.
		transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		transform.FindChild("Label").localScale = new Vector3(1.8f, 1.8f, 1.8f);
	}

	public void ThirdSize()
	{
		// 0.4 × 2.4 gives an effective label scale of 0.96.
		transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		transform.FindChild("Label").localScale = new Vector3(2.4f, 2.4f, 2.4f);
	}
}
