using UnityEngine;

/// <summary>
/// A tool in the inventory with active and inactive views and add, subtract and reset buttons whose
/// use depends on the tool type.
/// </summary>
public class InventoryToolObject : MonoBehaviour
{
	public InteractionToolType toolType;

	private GameObject activeObject;

	private GameObject inactiveObject;

	private ShopGUI _gui;

	private CraftingController _craftingController;

	private UIButtonScale _scaling;

	private UIButton addButton;

	private UIButton minusButton;

	private UIButton resetButton;

	private InteractionTool t;

	private bool usingSubtract;

	private bool usingReset;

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

	private UIButtonScale scaling
	{
		get
		{
			if (this._scaling == null)
			{
				this._scaling = base.gameObject.GetComponent<UIButtonScale>();
			}
			return this._scaling;
		}
		set
		{
			this._scaling = value;
		}
	}

	public void Setup(InteractionToolType type)
	{
		this.toolType = type;
		this.t = InteractionToolsController.get.GetTool(type);
		base.transform.FindChild("Active/ToolImage").gameObject.GetComponent<UISprite>().spriteName = this.t.iconName;
		base.transform.FindChild("Inactive/ToolImage").gameObject.GetComponent<UISprite>().spriteName = this.t.iconName;
		// ToolSpecificSetup runs before the active and inactive objects are cached and before they
		// are first toggled.
		this.ToolSpecificSetup();
		this.activeObject = base.transform.FindChild("Active").gameObject;
		this.inactiveObject = base.transform.FindChild("Inactive").gameObject;
		this.ButtonActivation(false);
		this.DisableTool();
	}

	private void OnClick()
	{
		// At tutorial step 22 clicks are ignored, so the tool keeps its state.
		if (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 22)
		{
			return;
		}
		// A click on an inactive tool switches it on, but not while the shop is open; otherwise it
		// opens the buy popup, except during the tutorial.
		if (!this.activeObject.activeSelf && !this.gui.showingShop)
		{
			this.EnableTool();
		}
		else if (!TutorialController.instance.tutorialIsRunning)
		{
			this.gui.ShowBuyPopup(this.toolType, false);
		}
	}

	private void ButtonActivation(bool activate)
	{
		// While the shop is shown the buttons stay hidden whatever activate says.
		bool showingShop = this.gui.showingShop;
		if (this.addButton != null)
		{
			if (showingShop)
			{
				this.addButton.gameObject.SetActive(false);
			}
			else
			{
				this.addButton.gameObject.SetActive(activate);
			}
		}
		if (this.usingSubtract && this.minusButton != null)
		{
			if (showingShop)
			{
				this.minusButton.gameObject.SetActive(false);
			}
			else
			{
				this.minusButton.gameObject.SetActive(activate);
			}
		}
		if (this.usingReset && this.resetButton != null)
		{
			if (showingShop)
			{
				this.resetButton.gameObject.SetActive(false);
			}
			else
			{
				this.resetButton.gameObject.SetActive(activate);
			}
		}
	}

	public void EnableTool()
	{
		// Step 21 advances only when Time is switched on while the wet clay brick is ready.
		if (this.toolType == InteractionToolType.Time && this.craftingController.wetClayBrickReady && TutorialController.instance.tutorialIndex == 21)
		{
			TutorialController.instance.MoveToNextTutorialSimple();
		}
		this.activeObject.SetActive(true);
		this.inactiveObject.SetActive(false);
		// Hover scaling is switched off while the tool is active and back on in DisableTool.
		this.scaling.enabled = false;
		this.craftingController.EnableTool(this);
		this.ButtonActivation(true);
	}

	public void DisableTool()
	{
		this.activeObject.SetActive(false);
		this.inactiveObject.SetActive(true);
		this.scaling.enabled = true;
		this.ButtonActivation(false);
	}

	private void ToolSpecificSetup()
	{
		GameObject gameObject = base.transform.FindChild("Active/ResetButton").gameObject;
		UILabel componentInChildren = gameObject.GetComponentInChildren<UILabel>();
		this.minusButton = base.transform.FindChild("Active/SubtractButton").gameObject.GetComponent<UIButton>();
		this.resetButton = gameObject.GetComponent<UIButton>();
		this.addButton = base.transform.FindChild("Active/AddButton").gameObject.GetComponent<UIButton>();
		// Pressure and Temperature use all three buttons; the reset label shows the value the tool
		// returns to.
		if (this.toolType == InteractionToolType.Pressure)
		{
			componentInChildren.text = Globals.pressureToolResetValue.ToString();
			this.usingReset = (this.usingSubtract = true);
			return;
		}
		if (this.toolType == InteractionToolType.Temperature)
		{
			componentInChildren.text = Globals.temperatureToolResetValue.ToString();
			this.usingReset = (this.usingSubtract = true);
			return;
		}
		// Time keeps only the add button.
		if (this.toolType == InteractionToolType.Time)
		{
			gameObject.SetActive(false);
			this.minusButton.gameObject.SetActive(false);
			return;
		}
		// One-shot tools turn the add button into an on switch with its own sprites.
		if (this.t.category == InteractionToolCategory.OneShot)
		{
			gameObject.SetActive(false);
			this.minusButton.gameObject.SetActive(false);
			this.addButton.normalSprite = (this.addButton.hoverSprite = "BUTTONS_tools_on_up");
			this.addButton.pressedSprite = "BUTTONS_tools_on_down";
			return;
		}
		// Types with no branch keep all buttons but leave subtract and reset unused, so
		// ButtonActivation never shows them.
		Debug.LogWarning("No specific button setup for tool type " + this.toolType);
	}
}
