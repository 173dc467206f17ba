/*
 * Represents one node of the crafting recipe grid at position i, j. Setup gives its two child
 * buttons a full icon and a silhouette, and UpdateState shows exactly one of them; pressing the
 * node reports its coordinates to the CraftingController. altMaterialType and previousNodes are
 * stored here for other code to read.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecipeGridObject : MonoBehaviour
{
	public BaseMaterialType materialType;

	public BaseMaterialType altMaterialType;

	private CraftingController _controller;

	private UIButton shownButton;

	private UIButton hiddenButton;

	public int i;

	public int j;

	public List<RecipeGridObject> previousNodes = new List<RecipeGridObject>();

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

	public bool isActive
	{
		get
		{
			// False until UpdateState has first run, since the buttons are only looked up there.
			return shownButton != null && shownButton.gameObject.activeSelf;
		}
	}

	public void Setup(BaseMaterialType materialType, BaseMaterialType altMaterialType, int i, int j)
	{
		this.materialType = materialType;
		this.altMaterialType = altMaterialType;
		this.i = i;
		this.j = j;
		BaseMaterial material = MaterialsController.get.GetMaterial(materialType);
		UIButton button = transform.FindChild("Image_Full").gameObject.GetComponent<UIButton>();
		button.normalSprite = button.hoverSprite = button.pressedSprite = material.iconName;
		button = transform.FindChild("Image_Empty").gameObject.GetComponent<UIButton>();
		button.normalSprite = button.hoverSprite = button.pressedSprite = material.silhouetteIconName;
	}

	public void SetPreviousNodes(List<RecipeGridObject> previousNodes)
	{
		// Keeps the caller's list instance, so later changes to that list are seen here.
		this.previousNodes = previousNodes;
	}

	public void UpdateState(bool show)
	{
		if (shownButton == null || hiddenButton == null)
		{
			// Buttons are found by child name on the first call and then cached.
			shownButton = transform.FindChild("Image_Full").gameObject.GetComponent<UIButton>();
			hiddenButton = transform.FindChild("Image_Empty").gameObject.GetComponent<UIButton>();
		}
		if (show)
		{
			shownButton.gameObject.SetActive(true);
			hiddenButton.gameObject.SetActive(false);
		}
		else
		{
			shownButton.gameObject.SetActive(false);
			hiddenButton.gameObject.SetActive(true);
		}
	}

	public void Pressed()
	{
		Sounds.get.PlayPopupOpening();
		// Only i and j are passed, so the controller has to locate the node from its coordinates.
		controller.PressedRecipeButton(i, j);
	}
}
