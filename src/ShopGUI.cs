/*
 * Runs the crafting shop panel and its popups. ShowShop hides the prefab's toggle objects, clears
 * the grid and spawns either material or tool entries allowed for the crafting controller's target
 * technology. HideShop shows the toggle objects again and restores both shop buttons on the
 * crafting GUI. Tools passed to PurchaseTool are removed from the grid and recorded in soldTools,
 * so later tool listings skip them for as long as this component exists. Buy popups fill the item
 * info panel and the purchase button, info popups fill a simpler panel, and the trash label
 * switches between sell text and expenses text.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopGUI : MonoBehaviour
{
	public enum ShopType
	{
		Materials,
		Tools
	}
	
	
	
	/// <summary>
	/// ShowShop sets this together with currentShop, but SpawnShopItems reads only currentShop.
	/// </summary>
	[HideInInspector]
	public ShopType shopType = ShopType.Tools;

	public GameObject shopPanel;
	public GameObject shopItemInfoPanel;
	public GameObject itemInfoPanel;
	public GameObject recipeInfoPanel;
	public GameObject shopGridObject;
	public UILabel trashLabel;
	public UISprite sellBasketSprite;
	public UILabel expensesLabel;
	
	
	// ----------------- prefabs: -------------------
	public GameObject shopMaterialPrefab;
	public GameObject shopToolPrefab;
	public CraftingItemPurchaseButton itemPurchaseButton;


	public GameObject[] toggleObjects = new GameObject[] {};
	
	// list of sold instantiated tools
	private List<InteractionToolType> soldTools = new List<InteractionToolType>();
	
	
	// ----------------- references: -------------------
	private CraftingController _craftingController;
	/// <summary>
	/// Found through a scene object named CraftingController on first read and then cached.
	/// </summary>
	private CraftingController craftingController
	{
		get
		{ 
			if(_craftingController == null)
			{ 
				_craftingController = GameObject.Find("CraftingController").GetComponent<CraftingController>(); 
			}
			return _craftingController; 
		}
		set
		{ _craftingController = value; }
	}
	
	private CraftingGUI _craftingGUI;
	private CraftingGUI craftingGUI
	{
		get
		{ 
			if(_craftingGUI == null)
			{ 
				_craftingGUI = GameObject.Find("CraftingGUI").GetComponent<CraftingGUI>(); 
			}
			return _craftingGUI; 
		}
		set
		{ _craftingGUI = value; }
	}
	
	
	// ----------------- internal: -------------------
	private ShopType currentShop;
	/// <summary>
	/// Holds only the tool entries spawned by the latest listing; SpawnShopItems replaces it, and a
	/// material listing leaves it empty.
	/// </summary>
	private List<CraftingToolObject> toolsInShop = new List<CraftingToolObject>();
	
	
	// ----------------- getters: -------------------
	public bool showingShop
	{
		get
		{
			return shopPanel.activeSelf;
		}
	}

	
	public void ShowShop(ShopType shopType) {
	
		// The toggle objects are hidden before the panel opens, and HideShop reverses both steps.
		ToggleObjects(false);
		
		shopPanel.SetActive(true);
		
		// Old entries are destroyed before the new list is spawned, so switching between the
		// material and tool shops never mixes their entries.
		ClearShopGrid();
		this.shopType = shopType;
		// ActivateAllTools(false) is called both when the shop opens and when it closes.
		craftingController.ActivateAllTools(false);
		
		GameObject shopTypeHeader = shopPanel.transform.FindChild("ShopTypeHeader").gameObject;
		shopTypeHeader.GetComponent<UILabel>().text = ((shopType == ShopType.Materials)? Local.STR["GUI_ShopHeader_Materials"] : Local.STR["GUI_ShopHeader_Tools"]);
		
		currentShop = shopType;
		
		SpawnShopItems();
	}
	
	public void HideShop() {
		ToggleObjects(true);
		
		shopPanel.SetActive(false);
		craftingGUI.ShowToolShopButton();
		craftingGUI.ShowMaterialShopButton();
		craftingController.ActivateAllTools(false);
	}
	
	public void ShowMaterialShop() {
		// During tutorial step 19 the call does nothing at all: no click sound and no shop.
		if(TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex==19)
		{
			// not allow opening the shop while 5 bonuses should be selected
		}
		else
		{
			Sounds.get.PlayButtonClick();
			ShowShop(ShopType.Materials);
			craftingGUI.HideToolInteractions();
			craftingGUI.HideMaterialInteractions();
		}
	}
	
	public void ShowToolShop() {
		if(TutorialController.instance.tutorialIsRunning)
		{
			// Only tutorial steps 11, 12, 13 and 16 block the tool shop; any other step, or no
			// tutorial, opens it.
			if(TutorialController.instance.tutorialIndex==11 || TutorialController.instance.tutorialIndex==12
				|| TutorialController.instance.tutorialIndex==13 || TutorialController.instance.tutorialIndex==16)
			{
				// not allow opening tool shop for the selected item - tutorial should be finished before
				return;
			}
		}
		
		Sounds.get.PlayButtonClick();
		ShowShop(ShopType.Tools);
		craftingGUI.HideToolInteractions();
		craftingGUI.HideMaterialInteractions();
	}
	
	public void ToggleShop() {
		if (shopPanel.activeSelf) {
			HideShop();
		} else {
			// A closed shop always reopens as the material shop, and it goes through
			// ShowMaterialShop, so the tutorial block still applies.
			ShowMaterialShop();
		}
	}
	
	// toggles objects which are predefined in the prefab
	private void ToggleObjects(bool show)
	{
		// Every entry is switched, so a null element in the array would throw here.
		foreach(GameObject toggledObject in toggleObjects)
		{
			toggledObject.SetActive(show);
		}
	} 
	
	
	// tool has been really bought | not only preview like in showBuyPopup
	public void PurchaseTool(InteractionToolType toolType) {
		CraftingToolObject toDelete = null;
		// The loop keeps the last matching entry. If no entry has this tool type, toDelete stays
		// null and the next line throws before either list changes.
		foreach(CraftingToolObject cto in toolsInShop)
		{
			if(cto.toolType == toolType)
			{
				toDelete = cto;
			}
		}
		
		NGUITools.Destroy(toDelete.gameObject);
		toolsInShop.Remove(toDelete);
		soldTools.Add(toolType);
		
		// Repositioning closes the gap left in the grid by the destroyed entry.
		shopGridObject.GetComponent<UIGrid>().Reposition();
	}
	
	
	// spawns shop items based on current techtree 
	private void SpawnShopItems()
	{ 
		// Reset on every listing, so it never keeps entries from a grid that was already cleared.
		toolsInShop = new List<CraftingToolObject>();
		
		if (currentShop == ShopType.Materials) {
			var materials = RecipesController.get.GetAllowedMaterials(craftingController.targetTechnology);
			for (var i = 0; i < materials.Length; i++) {
				var shopItem = NGUITools.AddChild(shopGridObject, shopMaterialPrefab);
				shopItem.GetComponent<CraftingMaterialObject>().SetupMaterial(materials[i]);
			}
		} else {
			var tools = RecipesController.get.GetAllowedTools(craftingController.targetTechnology);
			for (var i = 0; i < tools.Length; i++) {
				// Only tools are filtered through soldTools; material listings always show every
				// allowed material.
				if (!soldTools.Contains(tools[i])) {
					var shopItem = NGUITools.AddChild(shopGridObject, shopToolPrefab);
					CraftingToolObject cto = shopItem.GetComponent<CraftingToolObject>();
					cto.SetupTool(tools[i]);
					toolsInShop.Add(cto);
				}
			}
		}
		
		shopGridObject.GetComponent<UIGrid>().Reposition();
	}
	
	private void ClearShopGrid()
	{
		var toDelete = new List<GameObject>();
		
		// Children are collected first and destroyed afterwards, so the transform's child set is
		// not changed while it is being enumerated.
		foreach(Transform childTransform in shopGridObject.transform)
		{
			toDelete.Add(childTransform.gameObject);
		}
		
		foreach(GameObject childToDelete in toDelete)
		{
			NGUITools.Destroy(childToDelete);
		}
	}


	// click with preview of material
	public void ShowBuyPopup(BaseMaterialType type, bool showBuyButton) {
		// While a tutorial runs, both buy popups return without opening the panel.
		if(TutorialController.instance.tutorialIsRunning){
			return;
		}
		Sounds.get.PlayPopupOpening();
		shopItemInfoPanel.SetActive(true);
		
		BaseMaterial material = MaterialsController.get.GetMaterial(type);
		
		// The material lookup result is used without a null check.
		SetBuyPopupValues(material.localizedName, material.iconName, material.description, material.cost);
		
		// change to correct atlas
		shopItemInfoPanel.transform.FindChild("PopupBackground/ItemImage").GetComponent<UISprite>().atlas = AtlasController.get.GetMaterialAtlas(material.iconName);
		
		// The button keeps the previewed type. When showBuyButton is false it stays hidden until
		// HideBuyPopup reactivates it.
		itemPurchaseButton.SetType(type);
		itemPurchaseButton.gameObject.SetActive(showBuyButton);
		
	}
	
	public void ShowBuyPopup(InteractionToolType type) {
		// This overload always shows the buy button.
		ShowBuyPopup (type, true);
	}
	
	// click with preview of tool
	public void ShowBuyPopup(InteractionToolType type, bool showBuyButton) {
		if(TutorialController.instance.tutorialIsRunning){
			return;
		}
		shopItemInfoPanel.SetActive(true);
		
		InteractionTool tool = InteractionToolsController.get.GetTool (type);
		
		SetBuyPopupValues(tool.localizedName, tool.iconName, tool.description, tool.cost);
		
		// Both popups share the ItemImage sprite, so its atlas is set on every open: the fixed
		// reference atlas for tools, and an atlas chosen by icon name for materials.
		shopItemInfoPanel.transform.FindChild("PopupBackground/ItemImage").GetComponent<UISprite>().atlas = AtlasController.get.reference;
		
		itemPurchaseButton.SetType(type);
		itemPurchaseButton.gameObject.SetActive(showBuyButton);
	}
	
	private void SetBuyPopupValues(string itemName, string iconName, string description, int cost)
	{
		UILabel itemNameLabel = shopItemInfoPanel.transform.FindChild("PopupBackground/ItemName").GetComponent<UILabel>();
		itemNameLabel.text = itemName;
		
		UISprite itemImageSprite = shopItemInfoPanel.transform.FindChild("PopupBackground/ItemImage").GetComponent<UISprite>();
		itemImageSprite.spriteName = iconName;
		
		UILabel itemDescriptionLabel = shopItemInfoPanel.transform.FindChild("PopupBackground/ItemDescription").GetComponent<UILabel>();
		itemDescriptionLabel.text = description;
		
		// The cost goes into the first UILabel found under the BuyButton child.
		UILabel itemCostLabel = shopItemInfoPanel.transform.FindChild("PopupBackground/BuyButton").GetComponentInChildren<UILabel>();
		itemCostLabel.text = cost.ToString();
	}
	
	public void HideBuyPopup() {
		itemPurchaseButton.gameObject.SetActive(true); // reset
		shopItemInfoPanel.SetActive(false);
	}
	
	// click anywhere without preview
	public void ShowInfoPopup(BaseMaterialType type) {
		// Unlike the buy popups, info popups open even while a tutorial runs.
		Sounds.get.PlayPopupOpening();
		itemInfoPanel.SetActive(true);
		
		BaseMaterial material = MaterialsController.get.GetMaterial(type);
		
		SetInfoPopupValues(material.localizedName, material.iconName, material.description);
	}
	
	public void ShowInfoPopup(InteractionToolType type) {
		itemInfoPanel.SetActive(true);
		
		InteractionTool tool = InteractionToolsController.get.GetTool (type);
		
		SetInfoPopupValues(tool.localizedName, tool.iconName, tool.description);
	}
	
	private void SetInfoPopupValues(string itemName, string iconName, string description)
	{
		UILabel itemNameLabel = itemInfoPanel.transform.FindChild("PopupBackground/ItemName").GetComponent<UILabel>();
		itemNameLabel.text = itemName;
		
		UISprite itemImageSprite = itemInfoPanel.transform.FindChild("PopupBackground/ItemImage").GetComponent<UISprite>();
		itemImageSprite.spriteName = iconName;
		
		UILabel itemDescriptionLabel = itemInfoPanel.transform.FindChild("PopupBackground/ItemDescription").GetComponent<UILabel>();
		itemDescriptionLabel.text = description;
	}
	
	public void HideInfoPopup() {
		itemInfoPanel.SetActive(false);
	}
	
	public void ShowSellLabelOnTrash()
	{
		trashLabel.text = Local.STR["GUI_Trash_SellLabel"];
		sellBasketSprite.gameObject.SetActive(true);
		// The basket's scale tween is rewound and replayed on each call, and the expenses label is
		// hidden through its alpha rather than deactivated.
		TweenScale ts = sellBasketSprite.gameObject.GetComponent<TweenScale>();
		ts.ResetToBeginning();
		ts.PlayForward();
		expensesLabel.alpha = 0.0f;
	}
	
	public void HideSellLabelOnTrash()
	{
		// These steps restore the trash label text, basket and expenses alpha that
		// ShowSellLabelOnTrash changed.
		trashLabel.text = Local.STR["GUI_Expenses_Header"];
		sellBasketSprite.gameObject.SetActive(false);	
		expensesLabel.alpha = 1.0f;
	}

}
