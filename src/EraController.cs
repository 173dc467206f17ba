/*
 * Holds per-era data configured on a Resources prefab asset and answers whether a material is
 * available in the save's current era. Unlock lists are built lazily on the first query. Each
 * era's list gathers its own unlockedTechnologies plus those of every earlier era, and the current
 * era from SaveController picks which list to check.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EraInfo
{
	public string name = string.Empty;
	public TechnologyEra era = TechnologyEra.Primitive;
	public BaseMaterialType[] unlockedTechnologies = new BaseMaterialType[0];
	public Texture2D image;
	public Texture2D previewImage;
	public int moneyReward;
	public int scoreReward;
	public int startingFunds;
	public int startingSustainability;
};

public class EraController : MonoBehaviour
{
	private static EraController instance = null;
	public static EraController get { get {
			// The loaded asset is cached in the static field and is not instantiated, so its
			// values come straight from the prefab.
			if (instance == null) instance = Resources.Load ("Stimulate/EditMode/EraController", typeof(EraController)) as EraController;
			return instance;
		} }

	public EraInfo[] eras = new EraInfo[0];

	/// <summary>
	/// A linear scan returns the first entry whose era matches, so a later entry with the same era
	/// is ignored. With no match it logs an error and returns null.
	/// </summary>
	public EraInfo GetEraInfo (TechnologyEra era)
	{
		foreach (EraInfo eraInfo in eras) {
			if (eraInfo.era == era) {
				return eraInfo;
			}
		}

		Debug.LogError ("uh oh");
		return null;
	}

	private bool unlockedMaterialsSetup = false;

	public bool HasUnlockedMaterialInEra (BaseMaterialType materialType)
	{
		// The lists are built once and cached, so changes to eras after the first call are not
		// reflected.
		if (!unlockedMaterialsSetup) {
			SetupUnlockedMaterials ();
		}

		TechnologyEra currentEra = SaveController.instance.GetCurrentEra ();

		// An era value outside these six cases falls through to false.
		switch (currentEra) {
		case TechnologyEra.Primitive:
			return primitiveUnlocks.Contains (materialType);
		case TechnologyEra.Medieval:
			return medievalUnlocks.Contains (materialType);
		case TechnologyEra.Rustic:
			return rusticUnlocks.Contains (materialType);
		case TechnologyEra.Modern:
			return modernUnlocks.Contains (materialType);
		case TechnologyEra.NearFuture:
			return nearFutureUnlocks.Contains (materialType);
		case TechnologyEra.FarFuture:
			return farFutureUnlocks.Contains (materialType);
		}

		return false;
	}

	private List<BaseMaterialType> primitiveUnlocks = new List<BaseMaterialType> ();
	private List<BaseMaterialType> medievalUnlocks = new List<BaseMaterialType> ();
	private List<BaseMaterialType> rusticUnlocks = new List<BaseMaterialType> ();
	private List<BaseMaterialType> modernUnlocks = new List<BaseMaterialType> ();
	private List<BaseMaterialType> nearFutureUnlocks = new List<BaseMaterialType> ();
	private List<BaseMaterialType> farFutureUnlocks = new List<BaseMaterialType> ();

	/// <summary>
	/// Every one of the six eras needs an entry in eras; otherwise GetEraInfo returns null and
	/// reading its unlockedTechnologies throws. Unlocks accumulate forward. If Primitive unlocks A
	/// and Medieval unlocks B, primitiveUnlocks is {A}, while medievalUnlocks and every later list
	/// hold both A and B. A material listed in two eras appears twice in the later lists, which
	/// Contains tolerates.
	/// </summary>
	private void SetupUnlockedMaterials ()
	{
		primitiveUnlocks = new List<BaseMaterialType> ();
		medievalUnlocks = new List<BaseMaterialType> ();
		rusticUnlocks = new List<BaseMaterialType> ();
		modernUnlocks = new List<BaseMaterialType> ();
		nearFutureUnlocks = new List<BaseMaterialType> ();
		farFutureUnlocks = new List<BaseMaterialType> ();

		EraInfo primitive = GetEraInfo (TechnologyEra.Primitive);
		foreach (BaseMaterialType material in primitive.unlockedTechnologies) {
			primitiveUnlocks.Add (material);
			medievalUnlocks.Add (material);
			rusticUnlocks.Add (material);
			modernUnlocks.Add (material);
			nearFutureUnlocks.Add (material);
			farFutureUnlocks.Add (material);
		}

		EraInfo medieval = GetEraInfo (TechnologyEra.Medieval);
		foreach (BaseMaterialType material in medieval.unlockedTechnologies) {
			medievalUnlocks.Add (material);
			rusticUnlocks.Add (material);
			modernUnlocks.Add (material);
			nearFutureUnlocks.Add (material);
			farFutureUnlocks.Add (material);
		}

		EraInfo rustic = GetEraInfo (TechnologyEra.Rustic);
		foreach (BaseMaterialType material in rustic.unlockedTechnologies) {
			rusticUnlocks.Add (material);
			modernUnlocks.Add (material);
			nearFutureUnlocks.Add (material);
			farFutureUnlocks.Add (material);
		}

		EraInfo modern = GetEraInfo (TechnologyEra.Modern);
		foreach (BaseMaterialType material in modern.unlockedTechnologies) {
			modernUnlocks.Add (material);
			nearFutureUnlocks.Add (material);
			farFutureUnlocks.Add (material);
		}

		EraInfo nearFuture = GetEraInfo (TechnologyEra.NearFuture);
		foreach (BaseMaterialType material in nearFuture.unlockedTechnologies) {
			nearFutureUnlocks.Add (material);
			farFutureUnlocks.Add (material);
		}

		EraInfo farFuture = GetEraInfo (TechnologyEra.FarFuture);
		foreach (BaseMaterialType material in farFuture.unlockedTechnologies) {
			farFutureUnlocks.Add (material);
		}

		unlockedMaterialsSetup = true;
	}
}
