/*
 * Serves recipe data and the rule sets that apply to each goal material. A static property loads
 * the controller from Resources on first access and caches it. Lookups scan the recipes for a
 * matching goal, with the last match winning. The rule getters merge that recipe's rules with the
 * global rule set. An inspector context-menu action randomly reorders every recipe's allowed
 * materials and tools.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class RecipesController : MonoBehaviour
{
	public RuleSet globalRuleSet;
	public Recipe[] recipes = new Recipe[0];
	
	private static RecipesController instance = null;
	public static RecipesController get
	{
		get {
			if(instance == null)
			{
				// Loads the asset component without instantiating it, so callers share the same
				// recipe and rule objects.
				instance = Resources.Load("Stimulate/EditMode/RecipesController", typeof(RecipesController)) as RecipesController;
			}
			return instance;
		}			
	}
	
	/// <summary>
	/// Shuffles by repeatedly moving a random remaining element into a new list. With three
	/// materials, Random.Range picks an index in 0–2, then in 0–1, then 0, because its integer
	/// upper bound is exclusive.
	/// </summary>
	[ContextMenu("Shuffle Tools and Materials")]
	public void ShuffleToolsAndMaterials()
	{
		foreach(Recipe recipe in recipes)
		{
			List<BaseMaterialType> materials = new List<BaseMaterialType>(recipe.allowedMaterials);
			
			List<BaseMaterialType> shuffledMaterials = new List<BaseMaterialType>();
			while(materials.Count > 0)
			{
				int randomIndex = UnityEngine.Random.Range(0, materials.Count);
				shuffledMaterials.Add(materials[randomIndex]);
				materials.RemoveAt(randomIndex);
			}
			// The recipe gets a new array, and the previous array is left unchanged.
			recipe.allowedMaterials = shuffledMaterials.ToArray();
			
			
			List<InteractionToolType> tools = new List<InteractionToolType>(recipe.allowedTools);
			List<InteractionToolType> shuffledTools = new List<InteractionToolType>();
			while(tools.Count > 0)
			{
				int randomIndex = UnityEngine.Random.Range(0, tools.Count);
				shuffledTools.Add(tools[randomIndex]);
				tools.RemoveAt(randomIndex);
			}
			recipe.allowedTools = shuffledTools.ToArray();
		}
	}
	
	/// <summary>
	/// The loop does not break, so if several recipes share a goal, the last one's array is
	/// returned. That array is the recipe's own, not a copy. With no match, the result is an empty
	/// array.
	/// </summary>
	public BaseMaterialType[] GetAllowedMaterials(BaseMaterialType target)
	{
		BaseMaterialType[] allowedMaterials = new BaseMaterialType[0];
		for(int i = 0; i < recipes.Length; i++)
		{
			if(recipes[i].goal == target)
			{
				allowedMaterials = recipes[i].allowedMaterials;
			}
		}
		return allowedMaterials;
	}
	
	/// <summary>
	/// Same last-match and empty-array behaviour as GetAllowedMaterials.
	/// </summary>
	public InteractionToolType[] GetAllowedTools(BaseMaterialType target)
	{
		InteractionToolType[] allowedTools = new InteractionToolType[0];
		for(int i = 0; i < recipes.Length; i++)
		{
			if(recipes[i].goal == target)
			{
				allowedTools = recipes[i].allowedTools;
			}
		}
		return allowedTools;
	}
	
	
	/// <summary>
	/// Returns null when no recipe has this goal, and the last match when several do.
	/// </summary>
	public Recipe GetRecipe(BaseMaterialType target)
	{
		Recipe recipe = null;
		
		foreach(Recipe checkRecipe in recipes)
		{
			if(checkRecipe.goal == target)
			{
				recipe = checkRecipe;
			}
		}
		return recipe;
	}
	
	/// <summary>
	/// Builds a fresh list holding the recipe's rules first and the global rules after them. With
	/// no matching recipe, only the global rules are returned. The rule objects themselves are
	/// shared, not copied.
	/// </summary>
	public List<CombinationRule> GetCombinationRules(BaseMaterialType target)
	{
		List<CombinationRule> combinationRules = new List<CombinationRule>();
		
		Recipe recipe = GetRecipe(target);
		if(recipe != null)
		{
			foreach(CombinationRule rule in recipe.ruleSet.combinationRules)
			{
				combinationRules.Add(rule);
			}
		}
		
		foreach(CombinationRule rule in globalRuleSet.combinationRules)
		{
			combinationRules.Add(rule);
		}
		
		return combinationRules;
	}
	
	/// <summary>
	/// Merges rules in the same order as GetCombinationRules: recipe rules first, then global
	/// rules.
	/// </summary>
	public List<SeperationRule> GetSeperationRules(BaseMaterialType target)
	{
		List<SeperationRule> seperationRules = new List<SeperationRule>();
		
		Recipe recipe = GetRecipe(target);
		if(recipe != null)
		{
			foreach(SeperationRule rule in recipe.ruleSet.seperationRules)
			{
				seperationRules.Add(rule);
			}
		}
		
		foreach(SeperationRule rule in globalRuleSet.seperationRules)
		{
			seperationRules.Add(rule);
		}
		
		return seperationRules;
	}
	
	/// <summary>
	/// Merges rules in the same order as the other getters, so the rule instances are shared with
	/// the loaded asset.
	/// </summary>
	public List<ToolInteractionRule> GetToolRules(BaseMaterialType target)
	{
		List<ToolInteractionRule> toolRules = new List<ToolInteractionRule>();
		
		Recipe recipe = GetRecipe(target);
		if(recipe != null)
		{
			foreach(ToolInteractionRule rule in recipe.ruleSet.toolInteractionRules)
			{
				toolRules.Add(rule);
			}
		}
		
		foreach(ToolInteractionRule rule in globalRuleSet.toolInteractionRules)
		{
			toolRules.Add(rule);
		}
		
		return toolRules;
	}
}

/// <summary>
/// Groups the three rule kinds that a recipe or the global set can hold.
/// </summary>
[Serializable]
public class RuleSet
{
	public CombinationRule[] combinationRules = new CombinationRule[0];
	public SeperationRule[] seperationRules = new SeperationRule[0];
	public ToolInteractionRule[] toolInteractionRules = new ToolInteractionRule[0];
}

[Serializable]
public class CombinationRule : Rule
{
	public BaseMaterialType[] sourceMaterials = new BaseMaterialType[0];
	public BaseMaterialType[] resultingMaterials = new BaseMaterialType[0];
}

[Serializable]
public class SeperationRule : Rule
{
	public InteractionToolType toolType;
	
	public BaseMaterialType[] sourceMaterials = new BaseMaterialType[0];
	public BaseMaterialType[] resultingMaterials = new BaseMaterialType[0];
}

[Serializable]
public class ToolInteractionRule : Rule
{
	public InteractionToolType toolType;
	
	public Conditional conditional;
	public float conditionalValue;
	public float conditionSatisfiedTime;
	
	/// <summary>
	/// HideInInspector only hides this field from the inspector, so Unity still serializes it.
	/// </summary>
	[HideInInspector]
	public float conditionMetTime;
	
	public BaseMaterialType[] sourceMaterials = new BaseMaterialType[0];
	public BaseMaterialType[] resultingMaterials = new BaseMaterialType[0];
}
