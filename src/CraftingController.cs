/*
 * Runs one crafting session for the technology chosen by ProgressionController. Start loads that
 * technology's combination, tool and seperation rules, builds a 3x6 recipe grid with connector
 * lines, and places the particle effects. Materials dropped on the crafting slot, up to three at a
 * time, are tested against the rules and become Garbage, a pending pair or triple, or the rule's
 * result, with any extra results sent to the inventory. Temperature, pressure and time change
 * through coroutines started by tool buttons, and each frame the matching tool rules are checked
 * and can replace the slot contents after a hold time. Tool purchases, tool use and resets add to
 * craftingCost, sales subtract from it, and the rounded total is scored when the target technology
 * lands in the slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CraftingController : MonoBehaviour
{
    /// <summary>
    /// Unity serializes public fields, so these references are set in the scene. The three grid
    /// objects must carry a UIGrid, because the code calls GetComponent&lt;UIGrid&gt;() on each of
    /// them after adding children.
    /// </summary>
    public GameObject inventoryGridObject;
    public GameObject toolGridObject;
    public GameObject recipeGridObject;
    public GameObject inventoryMaterialPrefab;
    public GameObject inventoryToolPrefab;
    public GameObject craftingSlotsPlusSignPrefab;
    public GameObject recipeButtonPrefab;
    /// <summary>
    /// Each frame, if any object in this array is active, HandleChamberConditionParticles hides
    /// every chamber condition effect and forces the low/high flags to false. With an empty array
    /// no popup is ever seen as active.
    /// </summary>
    public GameObject[] allPopupObjects = new GameObject[0];
    /// <summary>
    /// Icon names returned by ExtractName for the Generic and Unknown image types; the Revealed and
    /// Silhouette types take their names from the material or tool data instead.
    /// </summary>
    public string genericMaterialIcon = string.Empty;
    public string genericToolIcon = string.Empty;
    public string unknownMaterialIcon = string.Empty;
    public string unknownToolIcon = string.Empty;

    public CraftingGUI gui;
    public GameObject craftingSlotItemPrefab;
    public GameObject craftingSlotTableObject;
    /// <summary>
    /// craftingParticles is moved once at Start to sit over craftingParticlesPositionDummy as seen
    /// through another camera, and RunParticles plays it for three seconds at a time.
    /// </summary>
    public ParticleSystem craftingParticles;
    public GameObject craftingParticlesPositionDummy;
    public ParticleSystem moneyParticles;
    public GameObject moneyParticlesPositionDummy;
    /// <summary>
    /// Roots of the chamber condition effects. Any of them may be left unassigned; its block in
    /// HandleChamberConditionParticles is then skipped and its matching flag is never updated.
    /// </summary>
    public GameObject lowTemperatureParticles;
    public GameObject highTemperatureParticles;
    public GameObject lowPressureParticles;
    public GameObject highPressureParticles;
    public GameObject timeParticles;
    /// <summary>
    /// Connector prefabs for the recipe grid: the horizontal one is used when a parent node is in
    /// the same row, the upward one when the parent's row index is greater, and the downward one
    /// when it is smaller.
    /// </summary>
    public GameObject recipeGridLineHorizontal;
    public GameObject recipeGridLineUpwards;
    public GameObject recipeGridLineDownwards;

    /// <summary>
    /// Inventory bookkeeping. AddNewMaterial caps materials at 10. AddNewTool does not check a
    /// limit itself; ToolSlotsFull reports full at 5 so that callers can check first.
    /// </summary>
    List<InventoryMaterialObject> inventoryMaterials = new List<InventoryMaterialObject>();
    List<InventoryToolObject> inventoryTools = new List<InventoryToolObject>();

    /// <summary>
    /// Chamber values. Temperature and pressure start at their Globals reset values and time starts
    /// at 0; the Adjust coroutines clamp them and ToolReset returns them to the start values.
    /// </summary>
    private float temperature;
    private float pressure;
    private float time;

    /// <summary>
    /// True while an add or subtract button is held. ToolAdd and ToolSubtract set them,
    /// ToolButtonReleased clears them, and ToolReset(Time) also clears adjustingTime. They stop a
    /// second coroutine from starting and they end each coroutine's first loop.
    /// </summary>
    private bool adjustingTime;
    private bool adjustingPressure;
    private bool adjustingTemperature;

    /// <summary>
    /// Recomputed only in AddNewTool by comparing the number of owned tools with the length of the
    /// current recipe's allowedTools.
    /// </summary>
    private bool hasAllToolsForRecipe;

    /// <summary>
    /// Subsets of toolRules split by tool type in LoadRecipeRuleSet. They hold the same rule
    /// objects as toolRules, so clearing conditionMetTime through toolRules also clears these hold
    /// timers.
    /// </summary>
    private List<ToolInteractionRule> temperatureRules = new List<ToolInteractionRule>();
    private List<ToolInteractionRule> pressureRules = new List<ToolInteractionRule>();
    private List<ToolInteractionRule> timeRules = new List<ToolInteractionRule>();

    /// <summary>
    /// Slot contents in drop order, from zero to three items. Items are named "1", "3" and "5" and
    /// the plus signs "2" and "4", so items and signs alternate; DoSizeAndObjectChecksInSlot keeps
    /// this naming after removals.
    /// </summary>
    private List<CraftingSlotItem> currentItems = new List<CraftingSlotItem>();

    /// <summary>
    /// Kept as a float so that per-frame tool charges such as useCost * deltaTime add up; it is
    /// rounded whenever it is shown, saved or scored.
    /// </summary>
    private float craftingCost;

    /// <summary>
    /// The first plus sign sits between items one and two, the second between items two and three.
    /// </summary>
    private GameObject craftingSlotPlusSignObject;
    private GameObject craftingSlotPlusSignObject2;
    /// <summary>
    /// Replaced at Start with the rules RecipesController returns for the target technology.
    /// </summary>
    private List<CombinationRule> combinationRules = new List<CombinationRule>();
    private List<ToolInteractionRule> toolRules = new List<ToolInteractionRule>();
    private List<SeperationRule> seperationRules = new List<SeperationRule>();

    /// <summary>
    /// Set in LoadRecipeGrid during Start. AddNewTool and the grid lookups dereference it, so they
    /// need Start to have run first.
    /// </summary>
    private Recipe currentRecipe;
    /// <summary>
    /// Holds only grid cells that are in use and have a material; inactive buttons are not listed.
    /// </summary>
    private List<RecipeGridObject> recipeGridObjects = new List<RecipeGridObject>();
    /// <summary>
    /// Materials of grid nodes that are active and are a parent of some other node; rebuilt after
    /// each grid update and read by ForceShow.
    /// </summary>
    private List<BaseMaterialType> unlockedMaterials = new List<BaseMaterialType>();

    /// <summary>
    /// Read from ProgressionController on every access rather than cached; rule loading, step
    /// popups, tool rates and scoring all depend on it.
    /// </summary>
    public BaseMaterialType targetTechnology
    {
        get
        {
            return ProgressionController.get.craftingTarget;
        }
    }

    BaseMaterialType _dragMaterial = BaseMaterialType.Undefined;
    public BaseMaterialType dragMaterial
    {
        get { return _dragMaterial; }
        set
        {
            _dragMaterial = value;
        }
    }

    InteractionToolType _dragTool = InteractionToolType.Undefined;
    public InteractionToolType dragTool
    {
        get { return _dragTool; }
        set
        {
            _dragTool = value;
        }
    }

    /// <summary>
    /// True only when the slot holds exactly one item and that item is Wet_ClayBrick.
    /// </summary>
    public bool wetClayBrickReady
    {
        get
        {
            return currentItems.Count == 1 && currentItems[0].material == BaseMaterialType.Wet_ClayBrick;
        }
    }

    /// <summary>
    /// Written each frame by HandleChamberConditionParticles from the same thresholds that drive
    /// the effects, and forced to false while a popup is open.
    /// </summary>
    public bool temperatureHigh { get; set; }
    public bool temperatureLow { get; set; }
    public bool pressureHigh { get; set; }
    public bool pressureLow { get; set; }

    /// <summary>
    /// Filled by TestCombineMaterials on a Success and read straight afterwards by
    /// AddMaterialToSlot. Entry 0 replaces the slot contents and any further entries go to the
    /// inventory, so each combination rule needs at least one result.
    /// </summary>
    List<BaseMaterialType> replacementMaterials = new List<BaseMaterialType>();

    /// <summary>
    /// Set by AddNewTool when the Time tool is bought, holding the tool's inventory object.
    /// </summary>
    private GameObject _timeToolObject;
    public GameObject timeToolObject
    {
        get { return _timeToolObject; }
        set
        {
            _timeToolObject = value;
        }
    }

    /// <summary>
    /// Set by LoadRecipeGrid to the Dry_Clay cell when the target is Brick_1; the ...Three field
    /// below gets the Hardened_Clay cell in the same way.
    /// </summary>
    private GameObject _tutorialRecipeGridObject;
    public GameObject tutorialRecipeGridObject
    {
        get { return _tutorialRecipeGridObject;    }
        set
        {
            _tutorialRecipeGridObject = value;
        }       
    }

    private GameObject _tutorialRecipeGridObjectThree;
    public GameObject tutorialRecipeGridObjectThree
    {
        get { return _tutorialRecipeGridObjectThree; }
        set
        {
            _tutorialRecipeGridObjectThree = value;
        }
    }

    /// <summary>
    /// The order matters: values are reset first, the rules are loaded, and then LoadRecipeGrid
    /// sets currentRecipe, which AddNewTool and the grid lookups need later.
    /// </summary>
    void Start()
    {
        temperature = Globals.temperatureToolResetValue;
        pressure = Globals.pressureToolResetValue;
        time = 0;
        // craftingCost is still 0 here unless IncreaseCost ran before Start.
        gui.SetCostLabel(Mathf.RoundToInt(craftingCost));
        LoadRecipeRuleSet();
        LoadRecipeGrid();
        PositionParticlesObjects();
    }

    /// <summary>
    /// Adds amount, which is negative for sales, and refreshes the label. A non-zero amount also
    /// passes whether the cost went up. Example: cost 10.4 plus 0.3 gives 10.7, shown as 11 with
    /// the flag true.
    /// </summary>
    public void IncreaseCost(float amount)
    {
        craftingCost += amount;
        if (amount == 0)
        {
            gui.SetCostLabel(Mathf.RoundToInt(craftingCost));
        }
        else
        {
            gui.SetCostLabel(Mathf.RoundToInt(craftingCost), amount > 0);
        }
    }

    /// <summary>
    /// Integer version with the same logic. Integer arguments such as tool.cost and sale refunds
    /// bind here, while per-frame float charges use the float overload.
    /// </summary>
    public void IncreaseCost(int amount)
    {
        craftingCost += amount;
        if (amount == 0)
        {
            gui.SetCostLabel(Mathf.RoundToInt(craftingCost));
        }
        else
        {
            gui.SetCostLabel(Mathf.RoundToInt(craftingCost), amount > 0);
        }
    }

    #region Inventory
    /// <summary>
    /// Adds a material that did not come from the crafting slot, so nothing is removed from the
    /// slot.
    /// </summary>
    public void AddNewMaterial(BaseMaterialType materialType)
    {
        AddNewMaterial(materialType, false);
    }

    /// <summary>
    /// With fewer than 10 materials a new inventory entry is created. Otherwise the material is
    /// sold at once for round(cost * sellOnPercentage), which lowers craftingCost; with a cost of
    /// 20 and a rate of 0.5, 10 is subtracted. In both cases a material dragged from the slot is
    /// removed from the slot.
    /// </summary>
    public void AddNewMaterial(BaseMaterialType materialType, bool draggedFromSlot)
    {
        if (inventoryMaterials.Count < 10)
        {
            GameObject newMaterialObject = NGUITools.AddChild(inventoryGridObject, inventoryMaterialPrefab);
            // The grid has to reposition after AddChild so the new entry joins the layout.
            inventoryGridObject.GetComponent<UIGrid>().Reposition();
            InventoryMaterialObject materialController = newMaterialObject.GetComponentInChildren<InventoryMaterialObject>();
            materialController.Setup(materialType);
            inventoryMaterials.Add(materialController);
            // HasMaterial also counts inventory, so the recipe grid highlighting must be refreshed
            // after the list changes.
            UpdateRecipeGridObjects();

            if (draggedFromSlot)
            {
                // The material is removed from the slot after it is added here, so the recipe grid
                // refresh below sees it in the inventory.
                RemoveMaterialFromSlot(materialType);
            }

            gui.ShowMaterialShopButton();
        }
        else
        {
            // Inventory full: the material does not get an inventory entry and is turned into a
            // refund instead.
            BaseMaterial mat = MaterialsController.get.GetMaterial(materialType);
            int amount = Mathf.RoundToInt(mat.cost * Globals.sellOnPercentage);
            IncreaseCost(-amount);

            if (draggedFromSlot)
            {
                RemoveMaterialFromSlot(materialType);
            }
            UpdateRecipeGridObjects();
        }
    }

    /// <summary>
    /// Creates the tool's inventory object, sets up its add, subtract and reset buttons with the
    /// tool type, charges the purchase price, plays the purchase sound and adds a GUI indicator.
    /// There is no capacity check here.
    /// </summary>
    public void AddNewTool(InteractionToolType toolType)
    {
        GameObject newToolObject = NGUITools.AddChild(toolGridObject, inventoryToolPrefab);

        if (toolType == InteractionToolType.Time)
        {
            timeToolObject = newToolObject;
        }

        toolGridObject.GetComponent<UIGrid>().Reposition();
        InventoryToolObject toolController = newToolObject.GetComponent<InventoryToolObject>();
        newToolObject.GetComponentInChildren<CraftingToolAddButton>().Setup(toolType);
        newToolObject.GetComponentInChildren<CraftingToolSubtractButton>().Setup(toolType);
        newToolObject.GetComponentInChildren<CraftingToolResetButton>().Setup(toolType);
        toolController.Setup(toolType);
        inventoryTools.Add(toolController);
        // The 1-based purchase count is put in front of the object name, so the third tool bought
        // is named "3_" followed by the prefab's name.
        newToolObject.name = inventoryTools.Count + "_" + newToolObject.name;

        InteractionTool tool = InteractionToolsController.get.GetTool(toolType);
        IncreaseCost(tool.cost);
        Sounds.get.PlayPurchaseSound();
        gui.AddIndicator(toolType);
            
        // This needs currentRecipe, so Start must already have run.
        hasAllToolsForRecipe = inventoryTools.Count >= currentRecipe.allowedTools.Length;
    }

    /// <summary>
    /// Linear search; true if any owned tool has this type.
    /// </summary>
    public bool HasTool(InteractionToolType toolType)
    {
        foreach (InventoryToolObject tool in inventoryTools)
        {
            if (tool.toolType == toolType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Five tool slots; AddNewTool relies on callers checking this first.
    /// </summary>
    public bool ToolSlotsFull()
    {
        return inventoryTools.Count >= 5;
    }

    /// <summary>
    /// Returns the value cached by AddNewTool and does not recount.
    /// </summary>
    public bool HasAllToolsForRecipe()
    {
        return hasAllToolsForRecipe;
    }

    /// <summary>
    /// Returns the first owned tool of this type, or null. The temperature reset and ResetAllTools
    /// rely on that null when the tool is not owned.
    /// </summary>
    public InventoryToolObject GetInventoryTool(InteractionToolType toolType)
    {
        foreach (InventoryToolObject tool in inventoryTools)
        {
            if (toolType == tool.toolType)
            {
                return tool;
            }
        }

        return null;
    }

    public int GetInventoryMaterialsCount()
    {
        return inventoryMaterials.Count;
    }

    /// <summary>
    /// Same limit of 10 that AddNewMaterial uses to choose between adding and selling.
    /// </summary>
    public bool MaterialsSlotsFull()
    {
        return inventoryMaterials.Count >= 10;
    }

    /// <summary>
    /// Disables every other owned tool. It does not call EnableTool on the given one, which is left
    /// in its current state.
    /// </summary>
    public void EnableTool(InventoryToolObject tool)
    {
        foreach (InventoryToolObject currentTool in inventoryTools)
        {
            if (currentTool != tool)
            {
                currentTool.DisableTool();
            }
        }
    }

    /// <summary>
    /// Enables or disables all owned tools together.
    /// </summary>
    public void ActivateAllTools(bool activate)
    {
        foreach (InventoryToolObject currentTool in inventoryTools)
        {
            if (activate)
            {
                currentTool.EnableTool();
            }
            else
            {
                currentTool.DisableTool();
            }
        }
    }

    /// <summary>
    /// Looks in the slot first and then in the inventory. UpdateRecipeGridObjects uses this to
    /// decide which grid nodes light up.
    /// </summary>
    public bool HasMaterial(BaseMaterialType mType)
    {
        foreach (CraftingSlotItem item in currentItems)
        {
            if (item.material == mType)
            {
                return true;
            }
        }
        foreach (InventoryMaterialObject item in inventoryMaterials)
        {
            if (item.materialType == mType)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    // crafting
    #region Crafting
    public bool AddMaterialToSlot(BaseMaterialType material)
    {
        // The one-argument form treats the material as new, not dropped from the inventory, so
        // achievements, step popups, sounds and tool resets all run. ReplaceMaterialInSlot uses
        // this path for rule results.
        return AddMaterialToSlot(material, false);
    }

    /// <summary>
    /// Side effects come first (achievements, tutorial hooks, step popups and sounds, tool resets),
    /// then scoring when the target is reached, then the slot update chosen by how many items the
    /// slot holds, and finally layout, condition checks, time reset and a grid refresh.
    /// ReplaceMaterialInSlot calls back into this method on an emptied slot, so results pass
    /// through the same side effects. The return value is true in every path.
    /// </summary>
    public bool AddMaterialToSlot(BaseMaterialType material, bool isDroppedFromInventory)
    {
        if (!isDroppedFromInventory)
        {
            // Achievements are checked only for materials that did not come from the inventory.
            AchievementsController.instance.CheckAchievements(material);
        }

        // Tutorial steps advance only when the tutorial is running at exactly the listed index.
        if (material == BaseMaterialType.Wet_ClayBrick && TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 16)
        {
            TutorialController.instance.ShowTutorialSixteen();
        }

        if (material == BaseMaterialType.Hardened_Clay && TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 22)
        {
            TutorialController.instance.MoveToNextTutorialSimple();
        }

        // Hold timers are cleared so that a rule for the new slot contents does not inherit time
        // held by the previous contents.
        ResetConditionRuleTimers();

        // A material that appears on the recipe grid counts as a completed step. A material
        // dragged back from the inventory does not trigger the step popup, sound or reset again.
        RecipeLayoutElement layoutElement = GetRecipeLayoutElement(material);
        if (layoutElement != null && !isDroppedFromInventory)
        {
            if (!String.IsNullOrEmpty(layoutElement.completionTextLookup))
            {
                BaseMaterial mat = MaterialsController.get.GetMaterial(layoutElement.material);
                // The popup's last argument is true when the lookup key contains "Max" or "max".
                gui.ShowIntermediateStepPopup(mat.localizedName, Local.STR[layoutElement.completionTextLookup], layoutElement.completionTextLookup.Contains("Max") || layoutElement.completionTextLookup.Contains("max"));
            }

            if (material != targetTechnology)
            {
                Sounds.get.PlayStepCompleteSound();
            }
            else
            {
                Sounds.get.TechCompleteSound();
            }

            // For Glass and Steel targets, and for the Oxygen_Synthesis_Of_Cnts step of
            // CarbonNanoTubes_2, hackForValvesGoodey keeps the temperature:
            // ResetNonTemperatureTools runs instead of ResetAllTools, so no temperature reset
            // charge is made.
            bool hackForValvesGoodey = targetTechnology == BaseMaterialType.Glass_1 || targetTechnology == BaseMaterialType.Glass_2 || targetTechnology == BaseMaterialType.Glass_3 ||
                                        targetTechnology == BaseMaterialType.Steel_1 || targetTechnology == BaseMaterialType.Steel_2 || targetTechnology == BaseMaterialType.Steel_3;
            hackForValvesGoodey |= targetTechnology == BaseMaterialType.CarbonNanoTubes_2 && material == BaseMaterialType.Oxygen_Synthesis_Of_Cnts;

            if (hackForValvesGoodey)
            {
                Debug.LogWarning("NOT resetting the temperature here like we normally would, because we have made a hack for glass and steel recipes, or if it's step 2 of the nanotubes_2 recipe :(");
                ResetNonTemperatureTools(material);
            }
            else
            {
                ResetAllTools();
            }

            // After the reset, this step of CarbonNanoTubes_1 sets the temperature directly to 700
            // and updates the indicator and label without charging for the change.
            if (material == BaseMaterialType.Synthesis_Of_Cnts && targetTechnology == BaseMaterialType.CarbonNanoTubes_1)
            {
                temperature = 700;
                gui.AddIndicator(InteractionToolType.Temperature);
                gui.SetTemperatureLabel(temperature);
            }
        }

        // The target technology is complete: the rounded cost is shown, saved and submitted,
        // converted into stars, recorded and added to progression, in that order.
        if (material == targetTechnology)
        {
            gui.ShowCompletedTechnologyPopup(targetTechnology, Mathf.RoundToInt(craftingCost));
            SaveController.instance.AddBaseTechnology(new BaseTechnology(targetTechnology, Mathf.RoundToInt(craftingCost)));
            ScoreController.get.SubmitScore(targetTechnology, Mathf.RoundToInt(craftingCost));

            int points = ScoreController.get.ConvertExpenseToNumStars(targetTechnology, Mathf.RoundToInt(craftingCost));
            ScoreController.get.RecordTechnologyCrafted(targetTechnology, points);
            ProgressionController.get.ChangeStars(points);

            bool allTechsCrafted = ScoreController.get.AllTechsCrafted();

            // "ShowTechAch" is set to 1 when it is missing or holds 0 or 1; any other stored value
            // is left as it is.
            if (allTechsCrafted)
            {
                if (PlayerPrefs.HasKey("ShowTechAch"))
                {
                    if (PlayerPrefs.GetInt("ShowTechAch") == 0 || PlayerPrefs.GetInt("ShowTechAch") == 1)
                    {
                        PlayerPrefs.SetInt("ShowTechAch", 1);
                    }
                }
                else if (!PlayerPrefs.HasKey("ShowTechAch"))
                {
                    PlayerPrefs.SetInt("ShowTechAch", 1);
                }
            }
        }

        // Garbage also plays its sound when it is produced by a failed combination.
        if (material == BaseMaterialType.Garbage)
        {
            Sounds.get.CraftedGarbageSound();
        }

        if (isDroppedFromInventory)
        {
            // Removes the inventory list entry before the slot logic, so the capacity and the grid
            // highlighting count the material in one place only.
            RemoveFromInventory(material);
        }
        
        // An empty slot takes the material with no rule test. Garbage placed this way, unless it
        // came from the inventory, also plays the crafting particles.
        if (currentItems.Count == 0)
        {
            GameObject newItemObject = NGUITools.AddChild(craftingSlotTableObject, craftingSlotItemPrefab);
            newItemObject.name = "1";
            CraftingSlotItem newItem = newItemObject.GetComponent<CraftingSlotItem>();
            newItem.Setup(material);
            currentItems.Add(newItem);

            if (material == BaseMaterialType.Garbage && !isDroppedFromInventory)
            {
                StartCoroutine("RunParticles");
            }
        }
        else if (currentItems.Count == 1)
        {
            // One item in the slot: Fail turns the slot into Garbage without adding the new item,
            // Intermediate adds a plus sign "2" and the new item "3", and Success places the first
            // result and sends the rest to the inventory.
            CombinationType combination = TestCombineMaterials(material);
            if (combination == CombinationType.Fail)
            {
                ReplaceMaterialInSlot(BaseMaterialType.Garbage);
            }
            else if (combination == CombinationType.Intermediate)
            {
                craftingSlotPlusSignObject = NGUITools.AddChild(craftingSlotTableObject, craftingSlotsPlusSignPrefab);
                craftingSlotPlusSignObject.name = "2";

                GameObject newItemObject = NGUITools.AddChild(craftingSlotTableObject, craftingSlotItemPrefab);
                newItemObject.name = "3";
                CraftingSlotItem newItem = newItemObject.GetComponent<CraftingSlotItem>();
                newItem.Setup(material);
                currentItems.Add(newItem);
            }
            else if (combination == CombinationType.Success)
            {
                ReplaceMaterialInSlot(replacementMaterials[0]);
                for (int i = 1; i < replacementMaterials.Count; i++)
                {
                    AddNewMaterial(replacementMaterials[i]);
                }
            }
        }
        else if (currentItems.Count == 2)
        {
            // Two items in the slot. On Fail the new item is added as the third item first, and
            // then all three are replaced by Garbage.
            CombinationType combination = TestCombineMaterials(material);
            if (combination == CombinationType.Fail)
            {
                GameObject newItemObject = NGUITools.AddChild(craftingSlotTableObject, craftingSlotItemPrefab);
                newItemObject.name = "3";
                CraftingSlotItem newItem = newItemObject.GetComponent<CraftingSlotItem>();
                newItem.Setup(material);
                currentItems.Add(newItem);

                ReplaceMaterialInSlot(BaseMaterialType.Garbage);
            }
            else if (combination == CombinationType.Intermediate)
            {
                craftingSlotPlusSignObject2 = NGUITools.AddChild(craftingSlotTableObject, craftingSlotsPlusSignPrefab);
                craftingSlotPlusSignObject2.name = "4";

                GameObject newItemObject = NGUITools.AddChild(craftingSlotTableObject, craftingSlotItemPrefab);
                newItemObject.name = "5";
                CraftingSlotItem newItem = newItemObject.GetComponent<CraftingSlotItem>();
                newItem.Setup(material);
                currentItems.Add(newItem);
            }
            else if (combination == CombinationType.Success)
            {
                ReplaceMaterialInSlot(replacementMaterials[0]);
                for (int i = 1; i < replacementMaterials.Count; i++)
                {
                    AddNewMaterial(replacementMaterials[i]);
                }
            }
        }
        else if (currentItems.Count == 3)
        {
            // Three items in the slot: only Fail and Success change the slot. An Intermediate
            // result leaves the slot contents as they were.
            CombinationType combination = TestCombineMaterials(material);
            if (combination == CombinationType.Fail)
            {
                ReplaceMaterialInSlot(BaseMaterialType.Garbage);
            }
            else if (combination == CombinationType.Success)
            {
                ReplaceMaterialInSlot(replacementMaterials[0]);
                for (int i = 1; i < replacementMaterials.Count; i++)
                {
                    AddNewMaterial(replacementMaterials[i]);
                }
            }
        }

        // After any change the slot is laid out again and condition rules run at once. Time resets
        // unless the time button is held, so holding it keeps the elapsed time across steps.
        DoSizeAndObjectChecksInSlot();
        CheckAllConditionTools();
        if (!adjustingTime) 
        { // this case is hit when adding the first step when tons of steps are in there
            time = 0;
            gui.TimeLabelResetted();
        }
        gui.SetTimeLabel(time);

        UpdateRecipeGridObjects();

        return true;
    }

    /// <summary>
    /// The last matching entry is removed. If none matches, Remove(null) finds nothing and the list
    /// is unchanged.
    /// </summary>
    private void RemoveFromInventory(BaseMaterialType type)
    {
        InventoryMaterialObject matToRemove = null;
        foreach (InventoryMaterialObject item in inventoryMaterials)
        {
            if (item.materialType == type)
            {
                matToRemove = item;
            }
        }
        inventoryMaterials.Remove(matToRemove);
    }

    /// <summary>
    /// Destroys the last slot item with this material and lays out the rest again. If no item
    /// matches, only the layout check runs.
    /// </summary>
    public void RemoveMaterialFromSlot(BaseMaterialType material)
    {

        int removal = -1;
        for (int i = 0; i < currentItems.Count; i++)
        {
            if (material == currentItems[i].material)
            {
                removal = i;
            }
        }
        if (removal != -1)
        {
            NGUITools.Destroy(currentItems[removal].gameObject);
            currentItems.RemoveAt(removal);
        }
        
        DoSizeAndObjectChecksInSlot();
    }

    /// <summary>
    /// Removes every item and then adds the replacement through AddMaterialToSlot. Because the slot
    /// is then empty, no combination is tested, and the inner call runs its full tail before the
    /// caller continues.
    /// </summary>
    private void ReplaceMaterialInSlot(BaseMaterialType replacement)
    { // since we remove from the end of the list, we consider it as the _equipped_ material, and add the replaced at the final index
        // The loop goes from the end because each removal shrinks the list. With duplicates such
        // as [A, A], index 1 removes the last A and index 0 removes the first.
        for (int i = currentItems.Count - 1; i >= 0; i--)
        {
            RemoveMaterialFromSlot(currentItems[i].material);
        }
        AddMaterialToSlot(replacement);
    }
    #endregion

    // sizing
    #region Sizing
    private void DoSizeAndObjectChecksInSlot()
    {
        // Keeps the slot visuals in step with the item count: at most one item is shown at full
        // size with no plus signs, two items at reduced size named 1 and 3, three at third size
        // named 1, 3 and 5.
        if (currentItems.Count <= 1)
        {
            // Unity's overloaded null check is false for destroyed objects, so these checks still
            // hold after an earlier Destroy.
            if (craftingSlotPlusSignObject != null)
            {
                NGUITools.Destroy(craftingSlotPlusSignObject);
            }
            if (craftingSlotPlusSignObject2 != null)
            {
                NGUITools.Destroy(craftingSlotPlusSignObject2);
            }
            foreach (CraftingSlotItem item in currentItems)
            {
                item.FullSize();
                item.name = "1";
            }
        }
        else if (currentItems.Count == 2)
        {
            if (craftingSlotPlusSignObject2 != null)
            {
                NGUITools.Destroy(craftingSlotPlusSignObject2);
            }
            int count = 0;
            foreach (CraftingSlotItem item in currentItems)
            {
                item.ReduceSize();
                count++;
                if (count == 1)
                {
                    item.name = "1";
                }
                if (count == 2)
                {
                    item.name = "3";
                }
            }
        }
        else if (currentItems.Count == 3)
        {
            int count = 0;
            foreach (CraftingSlotItem item in currentItems)
            {
                item.ThirdSize();
                count++;
                if (count == 1)
                {
                    item.name = "1";
                }
                if (count == 2)
                {
                    item.name = "3";
                }
                if (count == 3)
                {
                    item.name = "5";
                }
            }
        }

        if (craftingSlotPlusSignObject2 != null)
        {
            // The second plus sign is kept fully transparent while it exists.
            craftingSlotPlusSignObject2.GetComponent<UISprite>().alpha = 0;
        }

        // Asks the grid to reposition on its next update instead of at once.
        craftingSlotTableObject.GetComponent<UIGrid>().repositionNow = true;
    }
    #endregion

    // particles
    #region Particles
    void PositionParticlesObjects()
    {
        // The dummy's position is projected to the screen through the main "Camera" and back into
        // the world of the particle camera. Effects drawn by that camera then appear over the
        // dummy, and the screen z is reused as the depth in front of the second camera.
        Vector3 screenPosition = GameObject.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(craftingParticlesPositionDummy.transform.position);
        Vector3 target = GameObject.Find("Camera_CraftingParticles").GetComponent<Camera>().ScreenToWorldPoint(screenPosition);

        craftingParticles.transform.position = target;
        // The low-temperature effect shares the crafting particles' position; the other condition
        // effects keep their scene positions.
        lowTemperatureParticles.transform.position = target;

        screenPosition = GameObject.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(moneyParticlesPositionDummy.transform.position);
        target = GameObject.Find("Camera_Expenses").GetComponent<Camera>().ScreenToWorldPoint(screenPosition);

        // The money particles are placed in the same way, through the "Camera_Expenses" camera.
        moneyParticles.transform.position = target;
    }
    #endregion

    // animation
    #region Particles
    IEnumerator RunParticles()
    {
        // The object is activated the first time; after that the system is stopped and played so
        // it restarts. Emission stops after three seconds. The coroutine is started by name, and a
        // second start overlaps with the first.
        if (!craftingParticles.gameObject.activeSelf)
        {
            craftingParticles.gameObject.SetActive(true);
        }
        else
        {
            craftingParticles.Stop();
            craftingParticles.Play();
        }
        yield return new WaitForSeconds(3);
        craftingParticles.Stop();
    }

    /// <summary>
    /// Same pattern as RunParticles, used for the money effect when selling.
    /// </summary>
    IEnumerator RunMoneyParticles()
    {
        if (!moneyParticles.gameObject.activeSelf)
        {
            moneyParticles.gameObject.SetActive(true);
        }
        else
        {
            moneyParticles.Stop();
            moneyParticles.Play();
        }
        yield return new WaitForSeconds(3);
        moneyParticles.Stop();
    }

    /// <summary>
    /// Clones the tool's one-shot effect at the prefab's own position and adds KillMe, with
    /// KillTimer(3) called on it.
    /// </summary>
    private void ShowCustomSeperationParticle(GameObject particlesObject)
    {
        GameObject particlesInstance = Instantiate(particlesObject, particlesObject.transform.position, Quaternion.identity) as GameObject;
        KillMe killMe = particlesInstance.AddComponent<KillMe>();
        killMe.KillTimer(3);
    }
    #endregion

    // rule testing
    #region Combination Rules
    private void LoadRecipeRuleSet()
    {
        // Tool rules of any type other than temperature, pressure or time stay only in toolRules,
        // where ResetConditionRuleTimers still reaches them.
        combinationRules = RecipesController.get.GetCombinationRules(targetTechnology);
        toolRules = RecipesController.get.GetToolRules(targetTechnology);
        seperationRules = RecipesController.get.GetSeperationRules(targetTechnology);

        temperatureRules = new List<ToolInteractionRule>();
        pressureRules = new List<ToolInteractionRule>();
        timeRules = new List<ToolInteractionRule>();
        foreach (ToolInteractionRule rule in toolRules)
        {
            if (rule.toolType == InteractionToolType.Temperature)
            {
                temperatureRules.Add(rule);
            }
            else if (rule.toolType == InteractionToolType.Pressure)
            {
                pressureRules.Add(rule);
            }
            else if (rule.toolType == InteractionToolType.Time)
            {
                timeRules.Add(rule);
            }
        }
    }

    /// <summary>
    /// Builds the candidate set (slot items plus the new material) and returns the first match in
    /// rule order. A combination rule of equal size whose materials all appear gives Success. A
    /// larger combination or seperation rule that contains every candidate gives Intermediate. If
    /// nothing matches, the result is Fail. Checks test containment, not counts, so a rule listing
    /// A twice matches [A, B]. Example: slot [A] plus B gives Success with rule {A, B}, or
    /// Intermediate with {A, B, C}.
    /// </summary>
    private CombinationType TestCombineMaterials(BaseMaterialType newMaterial)
    {
        List<BaseMaterialType> materialList = new List<BaseMaterialType>();
        foreach (CraftingSlotItem item in currentItems)
        {
            materialList.Add(item.material);
        }
        materialList.Add(newMaterial);
        
        foreach (CombinationRule rule in combinationRules)
        {
            List<BaseMaterialType> ruleSetList = new List<BaseMaterialType>(rule.sourceMaterials);
            if (materialList.Count > ruleSetList.Count)
            {
                continue;
            }

            if (materialList.Count == ruleSetList.Count)
            {
                bool outcome = true;
                foreach (BaseMaterialType ruleMaterial in ruleSetList)
                {
                    if (!materialList.Contains(ruleMaterial))
                    {
                        outcome = false;
                    }
                }
                if (!outcome)
                {
                    continue;
                }
                // Only Success sets replacementMaterials and starts the particles; the caller then
                // applies the result.
                replacementMaterials = new List<BaseMaterialType>(rule.resultingMaterials);

                StartCoroutine("RunParticles");
                return CombinationType.Success;
            }
            else if (materialList.Count < ruleSetList.Count)
            {
                bool outcome = false;
                foreach (BaseMaterialType currentMaterial in materialList)
                {
                    if (!ruleSetList.Contains(currentMaterial))
                    {
                        outcome = true;
                    }
                }
                if (outcome)
                {
                    continue;
                }
                // The candidate is a subset of a larger rule, so the new item stays in the slot
                // while more materials are waited for.
                return CombinationType.Intermediate;
            }
        }

        // Seperation rules can only give Intermediate here, letting their source materials be
        // gathered in the slot; the split itself happens in SeperateAction when the matching tool
        // is used.
        foreach (SeperationRule rule in seperationRules)
        {
            List<BaseMaterialType> ruleSetList = new List<BaseMaterialType>(rule.sourceMaterials);
            if (materialList.Count > ruleSetList.Count)
            {
                continue;
            }
            // This condition is true whenever it is reached, because larger candidates were
            // skipped just above.
            if (materialList.Count <= ruleSetList.Count)
            {
                bool outcome = false;
                foreach (BaseMaterialType currentMaterial in materialList)
                {
                    if (!ruleSetList.Contains(currentMaterial))
                    {
                        outcome = true;
                    }
                }
                if (outcome)
                {
                    continue;
                }
                return CombinationType.Intermediate;
            }
        }

        return CombinationType.Fail;
    }
    #endregion

    // shop
    #region Recipe Grid
    public void SellFromInventory(BaseMaterialType material)
    {
        // Refunds round(cost * sellOnPercentage) and shows the amount at the object named
        // "ExpensesValueLabel". The last matching inventory entry is then dropped from the list
        // and the grid is refreshed.
        BaseMaterial mat = MaterialsController.get.GetMaterial(material);
        int amount = Mathf.RoundToInt(mat.cost * Globals.sellOnPercentage);
        IncreaseCost(-amount);

        StartCoroutine("RunMoneyParticles");

        GfxFeedback.get.AddMoneyFeedback(amount, GameObject.Find("ExpensesValueLabel").transform.position);

        InventoryMaterialObject matToRemoveFromInventory = null;
        foreach (InventoryMaterialObject item in inventoryMaterials)
        {
            if (item.materialType == material)
            {
                matToRemoveFromInventory = item;
            }
        }
        inventoryMaterials.Remove(matToRemoveFromInventory);
        gui.ShowMaterialShopButton();

        UpdateRecipeGridObjects();
    }

    /// <summary>
    /// Same refund as an inventory sale, but the item is removed from the slot instead.
    /// </summary>
    public void SellFromCrafting(BaseMaterialType material)
    {
        BaseMaterial mat = MaterialsController.get.GetMaterial(material);
        int amount = Mathf.RoundToInt(mat.cost * Globals.sellOnPercentage);
        IncreaseCost(-amount);

        StartCoroutine("RunMoneyParticles");

        GfxFeedback.get.AddMoneyFeedback(amount, GameObject.Find("ExpensesValueLabel").transform.position);

        RemoveMaterialFromSlot(material);

        UpdateRecipeGridObjects();
    }

    /// <summary>
    /// Creates all 18 buttons (3 rows by 6 columns). Cells that are unused or have no material are
    /// deactivated but stay as children, and only valid cells are registered. Parents are linked
    /// after every cell exists, because a parent may come later in the scan, and then the states
    /// and lines are set up.
    /// </summary>
    private void LoadRecipeGrid()
    {
        currentRecipe = RecipesController.get.GetRecipe(targetTechnology);

        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 6; col++)
            {
                GameObject button = NGUITools.AddChild(recipeGridObject, recipeButtonPrefab);
                RecipeGridObject gridObject = button.GetComponent<RecipeGridObject>();

                if (currentRecipe.layout.elements[row, col].use)
                {
                    if (currentRecipe.layout.elements[row, col].material == BaseMaterialType.Undefined)
                    {
                        // A cell marked in use but with no material is logged and hidden, not
                        // registered.
                        Debug.LogWarning("A recipe cell is set to active but no material is assigned to it! " + row + " " + col);
                        button.SetActive(false);
                    }
                    else
                    {
                        gridObject.Setup(currentRecipe.layout.elements[row, col].material, currentRecipe.layout.elements[row, col].alternateSuccessCriteria, row, col);
                        if (targetTechnology == BaseMaterialType.Brick_1 && currentRecipe.layout.elements[row, col].material == BaseMaterialType.Dry_Clay)
                        {
                            tutorialRecipeGridObject = button;
                        }

                        if (targetTechnology == BaseMaterialType.Brick_1 && currentRecipe.layout.elements[row, col].material == BaseMaterialType.Hardened_Clay)
                        {
                            tutorialRecipeGridObjectThree = button;
                        }

                        recipeGridObjects.Add(gridObject);
                    }
                }
                else
                {
                    button.SetActive(false);
                }
            }
        }

        // Reposition runs before lines are drawn, and the lines are anchored to the buttons.
        recipeGridObject.GetComponent<UIGrid>().Reposition();

        foreach (RecipeGridObject rgo in recipeGridObjects)
        {
            rgo.SetPreviousNodes(GetPreviousNodes(rgo));
        }

        UpdateRecipeGridObjects();

        SetupGridLines();
    }

    /// <summary>
    /// A node's material counts as unlocked when that node is active and is a parent of some other
    /// node; each material is listed once.
    /// </summary>
    private void GenerateListOfUnlockedMaterials()
    {
        unlockedMaterials = new List<BaseMaterialType>();

        foreach (RecipeGridObject rgo in recipeGridObjects)
        {
            foreach (RecipeGridObject parent in rgo.previousNodes)
            {
                if (parent.isActive && !unlockedMaterials.Contains(parent.materialType))
                {
                    unlockedMaterials.Add(parent.materialType);
                }
            }
        }
    }

    /// <summary>
    /// ForceShow uses this to reveal silhouettes of materials already reached on the grid.
    /// </summary>
    public bool HasUnlockedMaterialOnGrid(BaseMaterialType mat)
    {
        return unlockedMaterials.Contains(mat);
    }

    /// <summary>
    /// Each pair is looked up by coordinates first. A row or column of -1, or a missing cell, falls
    /// back to the first registered node with the pair's material.
    /// </summary>
    private List<RecipeGridObject> GetPreviousNodes(RecipeGridObject rgo)
    {
        List<RecipeGridObject> result = new List<RecipeGridObject>();
        RecipeLayoutElement element = currentRecipe.layout.elements[rgo.i, rgo.j];
        foreach (PreviousMaterialCoordinatePair pair in element.previousMaterials)
        {
            if (pair.row != -1 && pair.col != -1)
            {
                RecipeGridObject rgo1 = GetRecipeGridObjectAtPosition(pair.row, pair.col);
                if (rgo1 != null)
                {
                    result.Add(rgo1);
                } 
                else
                {
                    result.Add(GetRecipeGridObject(pair.mat));
                }
            }
            else
            {
                result.Add(GetRecipeGridObject(pair.mat));
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the first registered node with this material, or null when the material is not on
    /// the grid.
    /// </summary>
    private RecipeGridObject GetRecipeGridObject(BaseMaterialType type)
    {
        foreach (RecipeGridObject rgo in recipeGridObjects)
        {
            if (rgo.materialType == type)
            {
                return rgo;
            }
        }
        return null;
    }

    /// <summary>
    /// Gives the layout cell for a material, or null if it is not on the grid; AddMaterialToSlot
    /// treats a non-null result as a recipe step.
    /// </summary>
    private RecipeLayoutElement GetRecipeLayoutElement(BaseMaterialType type)
    {
        RecipeGridObject rgo = GetRecipeGridObject(type);
        if (rgo != null)
        {
            return currentRecipe.layout.elements[rgo.i, rgo.j];
        }
        return null;
    }

    /// <summary>
    /// Matches row i and column j on registered nodes only, so deactivated cells return null.
    /// </summary>
    private RecipeGridObject GetRecipeGridObjectAtPosition(int r, int c)
    {
        foreach (RecipeGridObject rgo in recipeGridObjects)
        {
            if (rgo.i == r && rgo.j == c)
            {
                return rgo;
            }
        }
        return null;
    }

    /// <summary>
    /// Greys out every node, then lights each node whose material or alternate material is held in
    /// the slot or inventory, together with all its ancestors, and finally rebuilds the unlocked
    /// list. Example: with chain A to B to C, holding C lights C, B and A.
    /// </summary>
    private void UpdateRecipeGridObjects()
    {
        // set all grey
        foreach (RecipeGridObject rgo in recipeGridObjects)
        {
            rgo.UpdateState(false);
        }

        // fill in active coming off this
        foreach (RecipeGridObject rgo in recipeGridObjects)
        {
            if (HasMaterial(rgo.materialType) || HasMaterial(rgo.altMaterialType))
            {
                rgo.UpdateState(true);
                EnableAncestors(rgo);
            }
        }

        GenerateListOfUnlockedMaterials();
    }

    /// <summary>
    /// Recurses through previousNodes with no visited set, so the parent links must not form a
    /// cycle.
    /// </summary>
    private void EnableAncestors(RecipeGridObject rgo)
    {
        foreach (RecipeGridObject parent in rgo.previousNodes)
        {
            parent.UpdateState(true);
            EnableAncestors(parent);
        }
    }

    GameObject recipeGridObjectLineParent;
    /// <summary>
    /// Lines go under a new child of the grid's grandparent and are anchored to the node
    /// transforms, so they follow the grid layout. Depth 1 is set on each line sprite.
    /// </summary>
    private void SetupGridLines()
    {
        recipeGridObjectLineParent = NGUITools.AddChild(recipeGridObject.transform.parent.parent.gameObject);
        recipeGridObjectLineParent.name = "RecipeGridObjectLineParent";
        foreach (RecipeGridObject rgo in recipeGridObjects)
        {
            foreach (RecipeGridObject parent in rgo.previousNodes)
            {
                // In the same row the line runs from the parent to the child, three units above
                // and below the parent's centre.
                if (parent.i == rgo.i)
                {
                    GameObject lineObject = NGUITools.AddChild(recipeGridObjectLineParent, recipeGridLineHorizontal);
                    UISprite sprite = lineObject.GetComponent<UISprite>();
                    sprite.depth = 1;
                    sprite.leftAnchor.target = parent.gameObject.transform;
                    sprite.leftAnchor.absolute = 0;
                    sprite.rightAnchor.target = rgo.gameObject.transform;
                    sprite.rightAnchor.absolute = 0;
                    sprite.topAnchor.target = parent.gameObject.transform;
                    sprite.topAnchor.absolute = 3;
                    sprite.bottomAnchor.target = parent.gameObject.transform;
                    sprite.bottomAnchor.absolute = -3;
                }

                // A parent with a greater row index uses the upward sprite, spanning vertically
                // from the child's top anchor to the parent's bottom anchor with a margin of 4.
                if (parent.i > rgo.i)
                {
                    GameObject lineObject = NGUITools.AddChild(recipeGridObjectLineParent, recipeGridLineUpwards);
                    UISprite sprite = lineObject.GetComponent<UISprite>();
                    sprite.depth = 1;
                    sprite.leftAnchor.target = parent.gameObject.transform;
                    sprite.leftAnchor.absolute = 0;
                    sprite.rightAnchor.target = rgo.gameObject.transform;
                    sprite.rightAnchor.absolute = 0;
                    sprite.topAnchor.target = rgo.gameObject.transform;
                    sprite.topAnchor.absolute = 4;
                    sprite.bottomAnchor.target = parent.gameObject.transform;
                    sprite.bottomAnchor.absolute = -4;
                }

                // A parent with a smaller row index uses the downward sprite, spanning from the
                // parent's top anchor to the child's bottom anchor.
                if (parent.i < rgo.i)
                {
                    GameObject lineObject = NGUITools.AddChild(recipeGridObjectLineParent, recipeGridLineDownwards);
                    UISprite sprite = lineObject.GetComponent<UISprite>();
                    sprite.depth = 1;
                    sprite.leftAnchor.target = parent.gameObject.transform;
                    sprite.leftAnchor.absolute = 0;
                    sprite.rightAnchor.target = rgo.gameObject.transform;
                    sprite.rightAnchor.absolute = 0;
                    sprite.topAnchor.target = parent.gameObject.transform;
                    sprite.topAnchor.absolute = 4;
                    sprite.bottomAnchor.target = rgo.gameObject.transform;
                    sprite.bottomAnchor.absolute = -4;
                }
            }
        }
    }

    /// <summary>
    /// Builds the recipe popup for cell (i, j) from the localized name, the description lookup and
    /// up to four icon names (mat1 to mat3, then the tool), leaving out Undefined entries.
    /// </summary>
    public void PressedRecipeButton(int i, int j)
    {
        RecipeLayoutElement rle = currentRecipe.layout.elements[i, j];
        BaseMaterial mat = MaterialsController.get.GetMaterial(rle.material);

        string name = mat.localizedName;
        string desc = Local.STR[rle.descriptionLookup];

        List<string> names = new List<string>();

        if (rle.mat1 != BaseMaterialType.Undefined)
        {
            // Silhouette material icons get the "__SILHOUETTE__" suffix unless the material is
            // unlocked on the grid; tool silhouettes get it in every case.
            string suffix = rle.mat1ImageType == ImageType.Silhouette && !ForceShow(rle.mat1) ? "__SILHOUETTE__" : string.Empty;
            names.Add(ExtractName(rle.mat1, rle.mat1ImageType) + suffix);
        }
        if (rle.mat2 != BaseMaterialType.Undefined)
        {
            string suffix = rle.mat2ImageType == ImageType.Silhouette && !ForceShow(rle.mat2) ? "__SILHOUETTE__" : string.Empty;
            names.Add(ExtractName(rle.mat2, rle.mat2ImageType) + suffix);
        }
        if (rle.mat3 != BaseMaterialType.Undefined)
        {
            string suffix = rle.mat3ImageType == ImageType.Silhouette && !ForceShow(rle.mat3) ? "__SILHOUETTE__" : string.Empty;
            names.Add(ExtractName(rle.mat3, rle.mat3ImageType) + suffix);
        }
        if (rle.tool != InteractionToolType.Undefined)
        {
            string suffix = rle.toolImageType == ImageType.Silhouette ? "__SILHOUETTE__" : string.Empty;
            names.Add(ExtractName(rle.tool, rle.toolImageType) + suffix);
        }

        gui.ShowRecipeButtonPopup(name, desc, names);
    }

    /// <summary>
    /// A material unlocked on the recipe grid is shown even where its image type is Silhouette.
    /// </summary>
    public bool ForceShow(BaseMaterialType material)
    {        
        return HasUnlockedMaterialOnGrid(material);
    }

    /// <summary>
    /// Chooses the material's own icon, its silhouette, or the shared generic or unknown icon by
    /// image type; any other type gives an empty name.
    /// </summary>
    private string ExtractName(BaseMaterialType material, ImageType imageType)
    {
        BaseMaterial mat = MaterialsController.get.GetMaterial(material);

        switch (imageType)
        {
            case ImageType.Revealed:
                return mat.iconName;
            case ImageType.Silhouette:
                return mat.silhouetteIconName;
            case ImageType.Generic:
                return genericMaterialIcon;
            case ImageType.Unknown:
                return unknownMaterialIcon;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Tool counterpart of ExtractName, with the tool's icon names and the shared tool icons.
    /// </summary>
    private string ExtractName(InteractionToolType tool, ImageType imageType)
    {
        InteractionTool itool = InteractionToolsController.get.GetTool(tool);

        switch (imageType)
        {
            case ImageType.Revealed:
                return itool.iconName;
            case ImageType.Silhouette:
                return itool.silhouetteIconName;
            case ImageType.Generic:
                return genericToolIcon;
            case ImageType.Unknown:
                return unknownToolIcon;
            default:
                return string.Empty;
        }
    }
    #endregion

    // UPDATE
    #region Update
    bool fingerReleaseToolInteractionReset = false;
    /// <summary>
    /// While fingerReleaseToolInteractionReset is set, ToolAdd and ToolSubtract are ignored. It
    /// clears once no touch remains on Android or iPhone, or once the left mouse button is up
    /// elsewhere, so a press held through a reset cannot restart an adjustment.
    /// </summary>
    void Update()
    {
        if (fingerReleaseToolInteractionReset)
        {
            // touch input
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Input.touchCount < 1)
                {
                    fingerReleaseToolInteractionReset = false;
                }
            }
            else if (!Input.GetMouseButton(0))
            {
                fingerReleaseToolInteractionReset = false;
            }
        }

        // Conditions are checked every frame even when nothing is being adjusted, so hold timers
        // finish while the player waits.
        CheckAllConditionTools();
        CheckTimeCondition();
        HandleChamberConditionParticles();

        // In the Windows or OSX editor only, pressing F replaces the slot contents with the target
        // technology, which runs the completion path.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                Debug.Log("CHEATER!");
                ReplaceMaterialInSlot(targetTechnology);
            }
        }
    }

    /// <summary>
    /// Decides whether any popup is open, then for each assigned effect either hides it or shows it
    /// with emission on only past its Globals threshold. The public low/high flags are set from the
    /// same thresholds.
    /// </summary>
    void HandleChamberConditionParticles()
    {
        bool popupActive = false;
        foreach (GameObject popup in allPopupObjects)
        {
            popupActive |= popup.activeSelf;
        }

        // temperature
        if (lowTemperatureParticles != null)
        {
            if (popupActive)
            {
                lowTemperatureParticles.SetActive(false);
            }
            else
            {
                lowTemperatureParticles.SetActive(true);
                // Child particle systems are cached on the first frame the effect is shown and are
                // not fetched again later.
                if (lowTempSystems == null)
                {
                    lowTempSystems = GetParticleSystems(lowTemperatureParticles);
                }
                foreach (ParticleSystem ps in lowTempSystems)
                {
                    ps.enableEmission = temperature <= Globals.temperatureLowParticles;
                }
            }

            temperatureLow = temperature <= Globals.temperatureLowParticles && !popupActive;
        }
        if (highTemperatureParticles != null)
        {
            if (popupActive)
            {
                highTemperatureParticles.SetActive(false);
            }
            else
            {
                highTemperatureParticles.SetActive(true);
                if (highTempSystems == null)
                {
                    // The high-temperature effect uses ParticleEmitter components and their emit
                    // flag instead of ParticleSystem emission.
                    highTempSystems = highTemperatureParticles.GetComponentsInChildren<ParticleEmitter>();
                }
                foreach (ParticleEmitter emitter in highTempSystems)
                {
                    emitter.emit = temperature >= Globals.temperatureHighParticles;
                }
            }
            temperatureHigh = temperature >= Globals.temperatureHighParticles && !popupActive;
        }

        // pressure
        if (lowPressureParticles != null)
        {
            if (popupActive)
            {
                lowPressureParticles.SetActive(false);
            }
            else
            {
                lowPressureParticles.SetActive(true);
                if (lowPressureSystems == null)
                {
                    lowPressureSystems = GetParticleSystems(lowPressureParticles);
                }
                foreach (ParticleSystem ps in lowPressureSystems)
                {
                    ps.enableEmission = pressure <= Globals.pressureLowParticles;
                }
            }
            pressureLow = pressure <= Globals.pressureLowParticles && !popupActive;
        }
        if (highPressureParticles != null)
        {
            if (popupActive)
            {
                highPressureParticles.SetActive(false);
            }
            else
            {
                highPressureParticles.SetActive(true);
                if (highPressureSystems == null)
                {
                    highPressureSystems = GetParticleSystems(highPressureParticles);
                }
                foreach (ParticleSystem ps in highPressureSystems)
                {
                    ps.enableEmission = pressure >= Globals.pressureHighParticles;
                }
            }
            pressureHigh = pressure >= Globals.pressureHighParticles && !popupActive;
        }

        // time
        if (timeParticles != null)
        {
            if (popupActive)
            {
                timeParticles.SetActive(false);
            }
            else
            {
                timeParticles.SetActive(true);
                if (timeSystems == null)
                {
                    timeSystems = GetParticleSystems(timeParticles);
                }
                foreach (ParticleSystem ps in timeSystems)
                {
                    // The time effect emits while the time button is held, not at a threshold.
                    ps.enableEmission = adjustingTime;
                }
            }
        }
    }

    /// <summary>
    /// These stay null until their effect is first shown; ResetAllTools skips null caches.
    /// </summary>
    ParticleSystem[] lowTempSystems;
    ParticleSystem[] lowPressureSystems;
    ParticleSystem[] highPressureSystems;
    ParticleSystem[] timeSystems;
    ParticleEmitter[] highTempSystems;

    ParticleSystem[] GetParticleSystems(GameObject parent)
    {
        return parent.GetComponentsInChildren<ParticleSystem>();
    }

    /// <summary>
    /// Does nothing while the slot is empty. Time is not included here; Update calls
    /// CheckTimeCondition separately.
    /// </summary>
    public void CheckAllConditionTools()
    {
        if (currentItems.Count > 0)
        {
            CheckTemperatureCondition();
            CheckPressureCondition();
        }
    }

    /// <summary>
    /// Clears every tool rule's hold timer; 0 means no timer is running.
    /// </summary>
    private void ResetConditionRuleTimers()
    {
        foreach (ToolInteractionRule rule in toolRules)
        {
            rule.conditionMetTime = 0;
        }
    }

    /// <summary>
    /// A rule applies when its source count equals the slot count and all its sources are present.
    /// While its condition holds, the hold timer starts on the first frame; after
    /// conditionSatisfiedTime seconds the slot becomes the first result, extra results go to the
    /// inventory and the timer clears. Example: with a rule of at least 100 held for 2 s, reaching
    /// 100 at Time.time 10 replaces the slot at the first frame at or after 12.
    /// </summary>
    public void CheckTemperatureCondition()
    {
        bool foundAtLeastOneToolRuleThatMatchedMaterials = false;
        foreach (ToolInteractionRule rule in temperatureRules)
        {
            if (rule.sourceMaterials.Length == currentItems.Count)
            {
                List<BaseMaterialType> materialList = new List<BaseMaterialType>();
                foreach (CraftingSlotItem currentItem in currentItems)
                {
                    materialList.Add(currentItem.material);
                }
                List<BaseMaterialType> ruleSetList = new List<BaseMaterialType>(rule.sourceMaterials);
                bool found = true;
                foreach (BaseMaterialType ruleMaterial in ruleSetList)
                {
                    if (!materialList.Contains(ruleMaterial))
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                {
                    foundAtLeastOneToolRuleThatMatchedMaterials = true;

                    if ((rule.conditional == Conditional.Equal && temperature == rule.conditionalValue) ||
                        (rule.conditional == Conditional.GreaterThanOrEqualTo && temperature >= rule.conditionalValue) ||
                        (rule.conditional == Conditional.LessThanOrEqualTo && temperature <= rule.conditionalValue))
                    {
                        if (rule.conditionMetTime == 0)
                        {
                            rule.conditionMetTime = Time.time;
                        }
                        if (Time.time >= rule.conditionMetTime + rule.conditionSatisfiedTime)
                        {
                            // The replacement calls AddMaterialToSlot, which clears all timers and
                            // runs the condition checks again; the loop then keeps checking the
                            // remaining rules against the new contents.
                            ReplaceMaterialInSlot(rule.resultingMaterials[0]);
                            for (int i = 1; i < rule.resultingMaterials.Length; i++)
                            {
                                AddNewMaterial(rule.resultingMaterials[i]);
                            }
                            StartCoroutine("RunParticles");
                            rule.conditionMetTime = 0;
                        }
                    }
                    else
                    {
                        rule.conditionMetTime = 0;
                    }
                }
            }
        }

        // Only when no rule matched the contents, a temperature at or beyond the universal limits
        // turns a single non-Garbage item into Garbage.
        if (!foundAtLeastOneToolRuleThatMatchedMaterials)
        {
            if (temperature >= Globals.universalMaxTemperature || temperature <= Globals.universalMinTemperature)
            {
                if (currentItems.Count == 1 && currentItems[0].material != BaseMaterialType.Garbage)
                {
                    ReplaceMaterialInSlot(BaseMaterialType.Garbage);
                }
            }
        }
    }

    /// <summary>
    /// Same structure as CheckTemperatureCondition, applied to pressure rules.
    /// </summary>
    public void CheckPressureCondition()
    {
        bool foundAtLeastOneToolRuleThatMatchedMaterials = false;

        foreach (ToolInteractionRule rule in pressureRules)
        {
            if (rule.sourceMaterials.Length == currentItems.Count)
            {
                List<BaseMaterialType> materialList = new List<BaseMaterialType>();
                foreach (CraftingSlotItem currentItem in currentItems)
                {
                    materialList.Add(currentItem.material);
                }
                List<BaseMaterialType> ruleSetList = new List<BaseMaterialType>(rule.sourceMaterials);
                bool found = true;
                foreach (BaseMaterialType ruleMaterial in ruleSetList)
                {
                    if (!materialList.Contains(ruleMaterial))
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                {
                    foundAtLeastOneToolRuleThatMatchedMaterials = true;
                    if ((rule.conditional == Conditional.Equal && pressure == rule.conditionalValue) ||
                        (rule.conditional == Conditional.GreaterThanOrEqualTo && pressure >= rule.conditionalValue) ||
                        (rule.conditional == Conditional.LessThanOrEqualTo && pressure <= rule.conditionalValue))
                    {
                        if (rule.conditionMetTime == 0)
                        {
                            rule.conditionMetTime = Time.time;
                        }
                        if (Time.time >= rule.conditionMetTime + rule.conditionSatisfiedTime)
                        {
                            ReplaceMaterialInSlot(rule.resultingMaterials[0]);
                            for (int i = 1; i < rule.resultingMaterials.Length; i++)
                            {
                                AddNewMaterial(rule.resultingMaterials[i]);
                            }
                            StartCoroutine("RunParticles");
                            rule.conditionMetTime = 0;
                        }
                    }
                    else
                    {
                        rule.conditionMetTime = 0;
                    }
                }
            }
        }

        if (!foundAtLeastOneToolRuleThatMatchedMaterials)
        {
            // The lower pressure bound is strict: a pressure exactly at universalMinPressure does
            // not produce Garbage, while a temperature exactly at universalMinTemperature does.
            if (pressure >= Globals.universalMaxPressure || pressure < Globals.universalMinPressure)
            {
                if (currentItems.Count == 1 && currentItems[0].material != BaseMaterialType.Garbage)
                {
                    ReplaceMaterialInSlot(BaseMaterialType.Garbage);
                }
            }
        }
    }

    /// <summary>
    /// Same matching and hold-timer logic as the temperature check, but with no universal limits
    /// and so no Garbage fallback.
    /// </summary>
    public void CheckTimeCondition()
    {
        foreach (ToolInteractionRule rule in timeRules)
        {
            if (rule.sourceMaterials.Length == currentItems.Count)
            {
                List<BaseMaterialType> materialList = new List<BaseMaterialType>();
                foreach (CraftingSlotItem currentItem in currentItems)
                {
                    materialList.Add(currentItem.material);
                }
                List<BaseMaterialType> ruleSetList = new List<BaseMaterialType>(rule.sourceMaterials);
                bool found = true;
                foreach (BaseMaterialType ruleMaterial in ruleSetList)
                {
                    if (!materialList.Contains(ruleMaterial))
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                {
                    // Equal compares floats exactly. A value that changes every frame by
                    // rate*deltaTime will rarely hit conditionalValue exactly except at the clamp
                    // bounds or the reset value.
                    if ((rule.conditional == Conditional.Equal && time == rule.conditionalValue) ||
                        (rule.conditional == Conditional.GreaterThanOrEqualTo && time >= rule.conditionalValue) ||
                        (rule.conditional == Conditional.LessThanOrEqualTo && time <= rule.conditionalValue))
                    {
                        if (rule.conditionMetTime == 0)
                        {
                            rule.conditionMetTime = Time.time;
                        }
                        if (Time.time >= rule.conditionMetTime + rule.conditionSatisfiedTime)
                        {
                            ReplaceMaterialInSlot(rule.resultingMaterials[0]);
                            for (int i = 1; i < rule.resultingMaterials.Length; i++)
                            {
                                AddNewMaterial(rule.resultingMaterials[i]);
                            }
                            StartCoroutine("RunParticles");
                            rule.conditionMetTime = 0;
                        }
                    }
                    else
                    {
                        rule.conditionMetTime = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Needs a non-empty slot. The first seperation rule with the same source count, the same tool
    /// and all sources present splits the slot into its results, and shows the tool's one-shot
    /// effect if it has one, otherwise the default particles. With no match the slot becomes
    /// Garbage; ToolAdd has already charged for the use.
    /// </summary>
    public void SeperateAction(InteractionToolType toolType)
    {
        if (currentItems.Count < 1)
        {
            return;
        }

        foreach (SeperationRule rule in seperationRules)
        {
            if (rule.sourceMaterials.Length == currentItems.Count && rule.toolType == toolType)
            {
                List<BaseMaterialType> materialList = new List<BaseMaterialType>();
                foreach (CraftingSlotItem currentItem in currentItems)
                {
                    materialList.Add(currentItem.material);
                }
                bool found = true;
                foreach (BaseMaterialType ruleMaterial in rule.sourceMaterials)
                {
                    if (!materialList.Contains(ruleMaterial))
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                {
                    ReplaceMaterialInSlot(rule.resultingMaterials[0]);
                    for (int i = 1; i < rule.resultingMaterials.Length; i++)
                    {
                        AddNewMaterial(rule.resultingMaterials[i]);
                    }

                    InteractionTool tool = InteractionToolsController.get.GetTool(rule.toolType);
                    if (tool != null && tool.oneShotParticles != null)
                    {
                        ShowCustomSeperationParticle(tool.oneShotParticles);
                    }
                    else
                    {
                        StartCoroutine("RunParticles");
                    }
                    return;
                }
            }
        }

        ReplaceMaterialInSlot(BaseMaterialType.Garbage);
    }
    #endregion

    // TOOLS
    #region Tools
    public void ResetAllTools()
    {
        // Returns all three values to their start values (charging for the temperature and
        // pressure distance), blocks held buttons until release, stops the adjustment coroutines
        // by name and clears all condition particles. The coroutines were started by name, which
        // lets StopCoroutine with a string stop them.
        ToolReset(InteractionToolType.Temperature);
        ToolReset(InteractionToolType.Pressure);
        ToolReset(InteractionToolType.Time);
        CheckAllConditionTools();

        fingerReleaseToolInteractionReset = true;
        StopCoroutine("AdjustTemperature");
        StopCoroutine("AdjustTime");
        StopCoroutine("AdjustPressure");



        List<ParticleSystem> allSystems = new List<ParticleSystem>();
        if (lowTempSystems != null)
        foreach (ParticleSystem ps in lowTempSystems)
        {
            allSystems.Add(ps);
        }
        if (lowPressureSystems != null)
        foreach (ParticleSystem ps in lowPressureSystems)
        {
            allSystems.Add(ps);
        }
        if (highPressureSystems != null)
        foreach (ParticleSystem ps in highPressureSystems)
        {
            allSystems.Add(ps);
        }
        if (timeSystems != null)
        foreach (ParticleSystem ps in timeSystems)
        {
            allSystems.Add(ps);
        }
        foreach (ParticleSystem ps in allSystems)
        {
            ps.Clear();
        }
        if (highTempSystems != null)
        foreach (ParticleEmitter emitter in highTempSystems)
        {
            emitter.ClearParticles();
        }
    }

    /// <summary>
    /// Resets pressure and time and stops all three coroutines, temperature included. The
    /// temperature itself is then set, without charge, to the conditionalValue of any temperature
    /// rule whose single result is newMat; if several match, the last one wins. Temperature
    /// particles are not cleared.
    /// </summary>
    private void ResetNonTemperatureTools(BaseMaterialType newMat)
    {
        ToolReset(InteractionToolType.Pressure);
        ToolReset(InteractionToolType.Time);
        CheckAllConditionTools();

        fingerReleaseToolInteractionReset = true;
        StopCoroutine("AdjustTime");
        StopCoroutine("AdjustPressure");
        StopCoroutine("AdjustTemperature");

        Recipe recipe = RecipesController.get.GetRecipe(targetTechnology);
        if (recipe != null)
        {
            foreach (ToolInteractionRule toolRule in recipe.ruleSet.toolInteractionRules)
            {
                if (toolRule.resultingMaterials.Length == 1 && toolRule.resultingMaterials[0] == newMat && toolRule.toolType == InteractionToolType.Temperature)
                {
                    Debug.Log("hacking temperature value");
                    temperature = toolRule.conditionalValue;
                    gui.SetTemperatureLabel(temperature);
                }
            }
        }

        List<ParticleSystem> allSystems = new List<ParticleSystem>();
        if (lowPressureSystems != null)
        foreach (ParticleSystem ps in lowPressureSystems)
        {
            allSystems.Add(ps);
        }
        if (highPressureSystems != null)
        foreach (ParticleSystem ps in highPressureSystems)
        {
            allSystems.Add(ps);
        }
        if (timeSystems != null)
        foreach (ParticleSystem ps in timeSystems)
        {
            allSystems.Add(ps);
        }
        foreach (ParticleSystem ps in allSystems)
        {
            ps.Clear();
        }
    }

    /// <summary>
    /// The reset charge is ceil(|value - reset value| / adjust rate * useCost). Example:
    /// temperature 300, reset value 20, rate 40, useCost 2 gives 280 / 40 = 7, times 2 = 14. The
    /// value is then restored and checked right away, so a rule that holds at the reset value
    /// starts its timer.
    /// </summary>
    public void ToolReset(InteractionToolType tool)
    {
        if (tool == InteractionToolType.Temperature) 
        {
            float payDifference = 0;
            if (temperature > Globals.temperatureToolResetValue)
            {
                payDifference = temperature - Globals.temperatureToolResetValue;
            }
            else if (temperature < Globals.temperatureToolResetValue)
            {
                payDifference = Globals.temperatureToolResetValue - temperature;
            }

            int costPerXDegrees = InteractionToolsController.get.GetTool(tool).useCost;
            float adjustAmount = Globals.GetTemperatureAdjustRate(targetTechnology);
            float costWithFractionalPart = payDifference / adjustAmount;
            float finalCost = costWithFractionalPart * costPerXDegrees;
            finalCost = Mathf.Ceil(finalCost);
            // The temperature charge is made only when it is above zero and the tool is owned.
            if (finalCost > 0 && GetInventoryTool(tool) != null)
            {
                GfxFeedback.get.AddMoneyFeedback(Mathf.RoundToInt(-finalCost), GetInventoryTool(tool).gameObject.transform.position);       // DEDUCT MONEY FOR RESET TOOL
                IncreaseCost(finalCost);
            }

            temperature = Globals.temperatureToolResetValue;
            gui.SetTemperatureLabel(temperature);
            CheckTemperatureCondition();
            gui.TemperatureLabelResetted();

            InventoryToolObject invTool = GetInventoryTool(tool);
            if (invTool != null)
            {
                invTool.DisableTool();
            }
        }
        else if (tool == InteractionToolType.Time)
        {
            // Resetting time is free and also ends a held time adjustment by clearing
            // adjustingTime.
            time = 0;
            gui.SetTimeLabel(time);
            gui.TimeLabelResetted();

            adjustingTime = false;

            InventoryToolObject invTool = GetInventoryTool(tool);
            if (invTool != null)
            {
                invTool.DisableTool();
            }
        }
        else if (tool == InteractionToolType.Pressure)
        {
            float payDifference = 0;
            if (pressure > Globals.pressureToolResetValue)
            {
                payDifference = pressure - Globals.pressureToolResetValue;
            }
            else if (pressure < Globals.pressureToolResetValue)
            {
                payDifference = Globals.pressureToolResetValue - pressure;
            }

            int costPerXDegrees = InteractionToolsController.get.GetTool(tool).useCost;
            float adjustAmount = Globals.GetPressureAdjustRate(targetTechnology);
            float costWithFractionalPart = payDifference / adjustAmount;
            float finalCost = costWithFractionalPart * costPerXDegrees;
            finalCost = Mathf.Ceil(finalCost);
            // The pressure charge is made whenever it is above zero.
            if (finalCost > 0)
            {
                GfxFeedback.get.AddMoneyFeedback(Mathf.RoundToInt(-finalCost), (GetInventoryTool(tool)).gameObject.transform.position);       // DEDUCT MONEY FOR RESET TOOL
                IncreaseCost(finalCost);
            }

            pressure = Globals.pressureToolResetValue;
            gui.SetPressureLabel(pressure);
            CheckPressureCondition();
            gui.PressureLabelResetted();

            InventoryToolObject invTool = GetInventoryTool(tool);
            if (invTool != null)
            {
                invTool.DisableTool();
            }
        }
    }

    /// <summary>
    /// Ignored until the finger or mouse is released after a reset. Temperature, time and pressure
    /// start their adjustment coroutine upward if one is not already flagged as running. A OneShot
    /// tool charges its useCost, shows feedback at its inventory object and runs SeperateAction;
    /// any other tool only logs a warning.
    /// </summary>
    public void ToolAdd(InteractionToolType tool)
    {
        InteractionTool interactionTool = InteractionToolsController.get.GetTool(tool);

        if (fingerReleaseToolInteractionReset)
        {
            return;
        }

        if (tool == InteractionToolType.Temperature)
        {
            if (!adjustingTemperature)
            {
                StartCoroutine("AdjustTemperature", true);
                adjustingTemperature = true;
            }
        }
        else if (tool == InteractionToolType.Time)
        {
            if (!adjustingTime)
            {                
                StartCoroutine("AdjustTime", true);
                adjustingTime = true;
            }
        }
        else if (tool == InteractionToolType.Pressure)
        {
            if (!adjustingPressure)
            {
                StartCoroutine("AdjustPressure", true);
                adjustingPressure = true;
            }
        }
        else if (interactionTool.category == InteractionToolCategory.OneShot)
        {
            IncreaseCost(interactionTool.useCost);

            InventoryToolObject invTool = GetInventoryTool(tool);
            GfxFeedback.get.AddMoneyFeedback(-interactionTool.useCost, invTool.transform.position);       // DEDUCT MONEY FOR SEPERATE

            SeperateAction(tool);
        }
        else
        {
            Debug.LogWarning("Unhandled button action for tool " + tool);
        }
    }

    /// <summary>
    /// Same as ToolAdd but moves the value down, with no one-shot branch.
    /// </summary>
    public void ToolSubtract(InteractionToolType tool)
    {
        if (fingerReleaseToolInteractionReset)
        {
            return;
        }
        
        if (tool == InteractionToolType.Temperature)
        {
            if (!adjustingTemperature)
            {
                StartCoroutine("AdjustTemperature", false);
                adjustingTemperature = true;
            }
        }
        else if (tool == InteractionToolType.Time)
        {
            if (!adjustingTime)
            {
                StartCoroutine("AdjustTime", false);
                adjustingTime = true;
            }
        }
        else if (tool == InteractionToolType.Pressure)
        {
            if (!adjustingPressure)
            {
                StartCoroutine("AdjustPressure", false);
                adjustingPressure = true;
            }
        }
    }

    /// <summary>
    /// Clearing the flags moves any running adjustment coroutine into its slow-down phase; it does
    /// not stop it.
    /// </summary>
    public void ToolButtonReleased()
    {
        adjustingTime = adjustingPressure = adjustingTemperature = false;
    }

    /// <summary>
    /// While the button is held, the rate grows by rateChange * deltaTime per frame up to its
    /// maximum. After release it falls by rateChange * downThrottleFactor * deltaTime until it
    /// reaches 0. Each frame moves time by rate * deltaTime, clamped to 0 to timeMax, and charges
    /// useCost per second in both phases. For recipes that show time in days, the rate and its
    /// change are multiplied by 2.4.
    /// </summary>
    IEnumerator AdjustTime(bool add)
    {
        InteractionTool iTool = InteractionToolsController.get.GetTool(InteractionToolType.Time);

        Recipe recipe = RecipesController.get.GetRecipe(targetTechnology);
        float adjustRate = Globals.GetTimeAdjustRate(targetTechnology);
        float adjustRateChange = Globals.GetTimeAdjustRateChange(targetTechnology);

        if (recipe.showTimeInDays)
        {
            adjustRate *= 2.4f;
            adjustRateChange *= 2.4f;
        }

        float maxAdjustmentRate = adjustRate;
        float currentAdjustmentRate = 0;
        float costAmount = 0;
        int lastCostWholeNumber = 0;
        InventoryToolObject toolObject = GetInventoryTool(InteractionToolType.Time);
        do
        {            
            currentAdjustmentRate += adjustRateChange * Time.deltaTime;

            if (currentAdjustmentRate >= maxAdjustmentRate)
            {
                currentAdjustmentRate = maxAdjustmentRate;
            }
            float value = currentAdjustmentRate;
            if (!add)
            {
                value = -currentAdjustmentRate;
            }

            time = Mathf.Clamp(time + (value * Time.deltaTime), 0, Globals.timeMax);

            CheckTimeCondition();
            gui.SetTimeLabel(time);

            IncreaseCost(iTool.useCost * Time.deltaTime);
            costAmount += iTool.useCost * Time.deltaTime;
            // Feedback is shown each time the rounded running total passes a new whole number. At
            // useCost 4 per second, the first −1 appears just after 0.125 s, when the total first
            // rounds to 1.
            if (Mathf.RoundToInt(costAmount) > lastCostWholeNumber)
            {
                GfxFeedback.get.AddMoneyFeedback(-(Mathf.RoundToInt(costAmount) - lastCostWholeNumber), toolObject.transform.position);       // DEDUCT MONEY FOR ADJUST TIME
                lastCostWholeNumber = Mathf.RoundToInt(costAmount);
            }

            yield return 0;
        }
        while (adjustingTime);

        // The slow-down loop runs at least one frame, even if the rate is already 0.
        do
        {
            currentAdjustmentRate -= adjustRateChange * Globals.downThrottleFactor * Time.deltaTime;
            if (currentAdjustmentRate < 0)
            {
                currentAdjustmentRate = 0;
            }
            float value = currentAdjustmentRate;
            if (!add)
            {
                value = -currentAdjustmentRate;
            }

            time = Mathf.Clamp(time + (value * Time.deltaTime), 0, Globals.timeMax);

            CheckTimeCondition();
            gui.SetTimeLabel(time);

            IncreaseCost(iTool.useCost * Time.deltaTime);
            costAmount += iTool.useCost * Time.deltaTime;
            if (Mathf.RoundToInt(costAmount) > lastCostWholeNumber)
            {
                GfxFeedback.get.AddMoneyFeedback(-(Mathf.RoundToInt(costAmount) - lastCostWholeNumber), toolObject.transform.position);       // DEDUCT MONEY FOR ADJUST TIME
                lastCostWholeNumber = Mathf.RoundToInt(costAmount);
            }

            yield return 0;
        }
        while (currentAdjustmentRate > 0);

        gui.SetTimeLabel(time);
    }

    /// <summary>
    /// Same two phases as AdjustTime, clamped to the technology's temperature range; the rate
    /// change is read from Globals on every frame.
    /// </summary>
    IEnumerator AdjustTemperature(bool add)
    {
        InteractionTool iTool = InteractionToolsController.get.GetTool(InteractionToolType.Temperature);
        float maxAdjustmentRate = Globals.GetTemperatureAdjustRate(targetTechnology);
        float currentAdjustmentRate = 0;
        float costAmount = 0;
        int lastCostWholeNumber = 0;
        InventoryToolObject toolObject = GetInventoryTool(InteractionToolType.Temperature);
        do
        {
            currentAdjustmentRate += Globals.GetTemperatureAdjustRateChange(targetTechnology) * Time.deltaTime;

            if (currentAdjustmentRate >= maxAdjustmentRate)
            {
                currentAdjustmentRate = maxAdjustmentRate;
            }
            float value = currentAdjustmentRate;
            if (!add)
            {
                value = -currentAdjustmentRate;
            }

            temperature = Mathf.Clamp(temperature + (value * Time.deltaTime), Globals.GetTemperatureMinValue(targetTechnology), Globals.GetTemperatureMaxValue(targetTechnology));
            CheckTemperatureCondition();
            gui.SetTemperatureLabel(temperature);
            
            IncreaseCost(iTool.useCost * Time.deltaTime);
            costAmount += iTool.useCost * Time.deltaTime;
            if (Mathf.RoundToInt(costAmount) > lastCostWholeNumber)
            {
                GfxFeedback.get.AddMoneyFeedback(-(Mathf.RoundToInt(costAmount) - lastCostWholeNumber), toolObject.transform.position);       // DEDUCT MONEY FOR ADJUST TEMPERATURE
                lastCostWholeNumber = Mathf.RoundToInt(costAmount);
            }

            yield return 0;
        }
        while (adjustingTemperature);

        do
        {
            currentAdjustmentRate -= Globals.GetTemperatureAdjustRateChange(targetTechnology) * Globals.downThrottleFactor * Time.deltaTime;
            if (currentAdjustmentRate < 0)
            {
                currentAdjustmentRate = 0;
            }
            float value = currentAdjustmentRate;
            if (!add)
            {
                value = -currentAdjustmentRate;
            }

            temperature = Mathf.Clamp(temperature + (value * Time.deltaTime), Globals.GetTemperatureMinValue(targetTechnology), Globals.GetTemperatureMaxValue(targetTechnology));

            CheckTemperatureCondition();
            gui.SetTemperatureLabel(temperature);

            IncreaseCost(iTool.useCost * Time.deltaTime);
            costAmount += iTool.useCost * Time.deltaTime;
            if (Mathf.RoundToInt(costAmount) > lastCostWholeNumber)
            {
                GfxFeedback.get.AddMoneyFeedback(-(Mathf.RoundToInt(costAmount) - lastCostWholeNumber), toolObject.transform.position);       // DEDUCT MONEY FOR ADJUST TEMPERATURE
                lastCostWholeNumber = Mathf.RoundToInt(costAmount);
            }

            yield return 0;
        }
        while (currentAdjustmentRate > 0);

        gui.SetTemperatureLabel(temperature);
    }

    /// <summary>
    /// Same two phases again for pressure, clamped between Globals.pressureMin and the technology's
    /// pressure maximum.
    /// </summary>
    IEnumerator AdjustPressure(bool add)
    {
        InteractionTool iTool = InteractionToolsController.get.GetTool(InteractionToolType.Pressure);
        float maxAdjustmentRate = Globals.GetPressureAdjustRate(targetTechnology);
        float currentAdjustmentRate = 0;
        float costAmount = 0;
        int lastCostWholeNumber = 0;

        InventoryToolObject toolObject = GetInventoryTool(InteractionToolType.Pressure);
        do
        {
            currentAdjustmentRate += Globals.GetPressureAdjustRateChange(targetTechnology) * Time.deltaTime;

            if (currentAdjustmentRate >= maxAdjustmentRate)
            {
                currentAdjustmentRate = maxAdjustmentRate;
            }
            float value = currentAdjustmentRate;
            if (!add)
            {
                value = -currentAdjustmentRate;
            }

            pressure = Mathf.Clamp(pressure + (value * Time.deltaTime), Globals.pressureMin, Globals.GetPressureMaxValue(targetTechnology));

            CheckPressureCondition();
            gui.SetPressureLabel(pressure);

            IncreaseCost(iTool.useCost * Time.deltaTime);
            costAmount += iTool.useCost * Time.deltaTime;
            if (Mathf.RoundToInt(costAmount) > lastCostWholeNumber)
            {
                GfxFeedback.get.AddMoneyFeedback(-(Mathf.RoundToInt(costAmount) - lastCostWholeNumber), toolObject.transform.position);       // DEDUCT MONEY FOR ADJUST PRESSURE
                lastCostWholeNumber = Mathf.RoundToInt(costAmount);
            }

            yield return 0;
        }
        while (adjustingPressure);

        do
        {
            currentAdjustmentRate -= Globals.GetPressureAdjustRateChange(targetTechnology) * Globals.downThrottleFactor * Time.deltaTime;
            if (currentAdjustmentRate < 0)
            {
                currentAdjustmentRate = 0;
            }
            float value = currentAdjustmentRate;
            if (!add)
            {
                value = -currentAdjustmentRate;
            }

            pressure = Mathf.Clamp(pressure + (value * Time.deltaTime), Globals.pressureMin, Globals.GetPressureMaxValue(targetTechnology));

            CheckPressureCondition();
            gui.SetPressureLabel(pressure);

            IncreaseCost(iTool.useCost * Time.deltaTime);
            costAmount += iTool.useCost * Time.deltaTime;
            if (Mathf.RoundToInt(costAmount) > lastCostWholeNumber)
            {
                GfxFeedback.get.AddMoneyFeedback(-(Mathf.RoundToInt(costAmount) - lastCostWholeNumber), toolObject.transform.position);       // DEDUCT MONEY FOR ADJUST PRESSURE
                lastCostWholeNumber = Mathf.RoundToInt(costAmount);
            }

            yield return 0;
        }
        while (currentAdjustmentRate > 0);

        gui.SetPressureLabel(pressure);
    }
    #endregion
}
