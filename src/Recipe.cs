using System;

/// <summary>
/// How to craft one goal technology: the materials and tools the shop offers for it, its own
/// rules, and the recipe tree shown while crafting.
/// </summary>
[Serializable]
public class Recipe
{
	public BaseMaterialType goal;
	public BaseMaterialType[] allowedMaterials = new BaseMaterialType[0];
	public InteractionToolType[] allowedTools = new InteractionToolType[0];
	public RuleSet ruleSet = new RuleSet();
	/// <summary>
	/// The time indicator counts days instead of hours.
	/// </summary>
	public bool showTimeInDays;
	public RecipeLayout layout = new RecipeLayout();
}
