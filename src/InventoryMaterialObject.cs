/*
 * Handles a material in the inventory: a click shows its info popup outside the tutorial, and
 * dragging can sell it on the trash button, move it within a container, or place it into a
 * crafting slot. Like the crafting slot item, its release handler repeats the base drag-release
 * steps itself so it can choose the final parent. A drop on the crafting slot area asks the
 * CraftingController to take the material and destroys this object only if that succeeds.
 */
using UnityEngine;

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

	private ShopGUI gui
	{
		get
		{
			if (_gui == null)
			{
				_gui = GameObject.Find("ShopGUI").GetComponent<ShopGUI>();
			}
			return _gui;
		}
		set
		{
			_gui = value;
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

	public void Setup(BaseMaterialType type)
	{
		materialType = type;
		BaseMaterial material = MaterialsController.get.GetMaterial(type);
		gameObject.GetComponentInChildren<UILabel>().text = material.localizedName;
		gameObject.GetComponent<UISprite>().spriteName = material.iconName;
		UIButton button = GetComponent<UIButton>();
		button.normalSprite = button.hoverSprite = button.pressedSprite = material.iconName;
	}

	private void OnClick()
	{
		if (TutorialController.instance.tutorialIsRunning)
		{
			return;
		}
		gui.ShowInfoPopup(materialType);
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		gui.HideSellLabelOnTrash();
		Sounds.get.PlayStopDragging();
		craftingGUI.HideCraftingSlotDropIndicator();
		if (!cloneOnDrag)
		{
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
			if (surface != null && surface.name == "TrashButton")
			{
				// Selling a material here is what advances tutorial step 12.
				if (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 12)
				{
					TutorialController.instance.MoveToNextTutorialSimple();
				}
				controller.SellFromInventory(materialType);
				NGUITools.Destroy(gameObject);
			}
			UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
			// Any container except the tool and shop containers accepts the item; it is reparented
			// to the container's reparentTarget if set, otherwise to the container itself.
			if (container != null && container.gameObject.name != "ToolsContainer" && container.gameObject.name != "ShopContainer")
			{
				mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
				Vector3 localPosition = mTrans.localPosition;
				// Zeroes the local z in the new parent, keeping x and y where the drop left them.
				localPosition.z = 0f;
				mTrans.localPosition = localPosition;
			}
			else
			{
				// No container, or the tool or shop container, sends the item back to its
				// drag-start parent.
				mTrans.parent = mParent;
			}
			if (container != null && container.gameObject.name == "CraftingSlotBackgroundContainer")
			{
				// If the controller refuses the material, the item returns to its drag-start
				// parent instead of staying under the slot area.
				if (controller.AddMaterialToSlot(materialType, true))
				{
					NGUITools.Destroy(gameObject);
					craftingGUI.ShowMaterialShopButton();
				}
				else
				{
					mTrans.parent = mParent;
				}
			}
			// Refreshes parent, grid and table references and marks them for repositioning.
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
			// With cloneOnDrag set, this object is a dragged copy and is destroyed.
			NGUITools.Destroy(gameObject);
		}
	}

	protected override void OnDragDropStart()
	{
		Sounds.get.PlayStartDragging();
		gui.ShowSellLabelOnTrash();
		craftingGUI.ShowCraftingSlotDropIndicator();
		base.OnDragDropStart();
	}
}
