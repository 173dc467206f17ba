/*
 * Shows one owned tool in the inventory through an Active and an Inactive child, each carrying the
 * tool icon. Setup wires up the add, subtract and reset buttons per tool type and starts the tool
 * disabled. Clicking the inactive tool while the shop is closed enables it: the Active child
 * shows, button scaling turns off, the tool is handed to the CraftingController and its buttons
 * appear; otherwise, outside the tutorial, the click opens the buy popup. Button visibility checks
 * gui.showingShop first, so these buttons stay hidden while the shop is open.
 */
using UnityEngine;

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

	private InteractionTool tool;

	/// <summary>
	/// Set only for pressure and temperature tools; while false, ButtonActivation leaves the
	/// subtract button untouched.
	/// </summary>
	private bool usingSubtract;

	private bool usingReset;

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

	private UIButtonScale scaling
	{
		get
		{
			if (_scaling == null)
			{
				_scaling = gameObject.GetComponent<UIButtonScale>();
			}
			return _scaling;
		}
		set
		{
			_scaling = value;
		}
	}

	public void Setup(InteractionToolType type)
	{
		toolType = type;
		// tool must be assigned before ToolSpecificSetup, which reads its category.
		tool = InteractionToolsController.get.GetTool(type);
		transform.FindChild("Active/ToolImage").gameObject.GetComponent<UISprite>().spriteName = tool.iconName;
		transform.FindChild("Inactive/ToolImage").gameObject.GetComponent<UISprite>().spriteName = tool.iconName;
		ToolSpecificSetup();
		// DisableTool below needs both of these references.
		activeObject = transform.FindChild("Active").gameObject;
		inactiveObject = transform.FindChild("Inactive").gameObject;
		ButtonActivation(false);
		DisableTool();
	}

	private void OnClick()
	{
		// Clicks are ignored entirely at tutorial step 22.
		if (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 22)
		{
			return;
		}
		// The Active child's activeSelf tells whether the tool is currently on.
		if (!activeObject.activeSelf && !gui.showingShop)
		{
			EnableTool();
		}
		else if (!TutorialController.instance.tutorialIsRunning)
		{
			gui.ShowBuyPopup(toolType, false);
		}
	}

	private void ButtonActivation(bool activate)
	{
		// While the shop is showing, every handled button is hidden whatever activate says.
		bool showingShop = gui.showingShop;
		if (addButton != null)
		{
			if (showingShop)
			{
				addButton.gameObject.SetActive(false);
			}
			else
			{
				addButton.gameObject.SetActive(activate);
			}
		}
		if (usingSubtract && minusButton != null)
		{
			if (showingShop)
			{
				minusButton.gameObject.SetActive(false);
			}
			else
			{
				minusButton.gameObject.SetActive(activate);
			}
		}
		if (usingReset && resetButton != null)
		{
			if (showingShop)
			{
				resetButton.gameObject.SetActive(false);
			}
			else
			{
				resetButton.gameObject.SetActive(activate);
			}
		}
	}

	public void EnableTool()
	{
		// Tutorial step 21 advances when the Time tool is switched on while the wet clay brick is
		// ready.
		if (toolType == InteractionToolType.Time && craftingController.wetClayBrickReady && TutorialController.instance.tutorialIndex == 21)
		{
			TutorialController.instance.MoveToNextTutorialSimple();
		}
		activeObject.SetActive(true);
		inactiveObject.SetActive(false);
		// The click scaling effect is off while the tool is active; DisableTool turns it back on.
		scaling.enabled = false;
		craftingController.EnableTool(this);
		ButtonActivation(true);
	}

	/// <summary>
	/// Changes only visuals and buttons; unlike EnableTool it does not call the controller.
	/// </summary>
	public void DisableTool()
	{
		activeObject.SetActive(false);
		inactiveObject.SetActive(true);
		scaling.enabled = true;
		ButtonActivation(false);
	}

	private void ToolSpecificSetup()
	{
		GameObject resetButtonObject = transform.FindChild("Active/ResetButton").gameObject;
		UILabel resetLabel = resetButtonObject.GetComponentInChildren<UILabel>();
		minusButton = transform.FindChild("Active/SubtractButton").gameObject.GetComponent<UIButton>();
		resetButton = resetButtonObject.GetComponent<UIButton>();
		addButton = transform.FindChild("Active/AddButton").gameObject.GetComponent<UIButton>();
		// Pressure and temperature keep all three buttons and show their reset value on the reset
		// button.
		if (toolType == InteractionToolType.Pressure)
		{
			resetLabel.text = Globals.pressureToolResetValue.ToString();
			usingReset = usingSubtract = true;
			return;
		}
		if (toolType == InteractionToolType.Temperature)
		{
			resetLabel.text = Globals.temperatureToolResetValue.ToString();
			usingReset = usingSubtract = true;
			return;
		}
		if (toolType == InteractionToolType.Time)
		{
			// Time has only the add button; subtract and reset are hidden and their flags stay
			// false.
			resetButtonObject.SetActive(false);
			minusButton.gameObject.SetActive(false);
			return;
		}
		// One-shot tools turn the add button into an on switch with its own sprites.
		if (tool.category == InteractionToolCategory.OneShot)
		{
			resetButtonObject.SetActive(false);
			minusButton.gameObject.SetActive(false);
			addButton.normalSprite = addButton.hoverSprite = "BUTTONS_tools_on_up";
			addButton.pressedSprite = "BUTTONS_tools_on_down";
			return;
		}
		// Any other type falls through with both flags false, so ButtonActivation never toggles
		// its subtract or reset button.
		Debug.LogWarning("No specific button setup for tool type " + toolType);
	}
}
