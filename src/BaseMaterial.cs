/*
 * Serializable record of one material: its type, cost and icon name. Its display name and
 * description are looked up in Local.STR, keyed by the type's enum name and by
 * "MaterialDescription_" plus name.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BaseMaterial  
{
	public string name = string.Empty;
	public BaseMaterialType type = BaseMaterialType.Garbage;
	
	public string localizedName
	{
		get { return Local.STR[type.ToString()]; }
	}

    public int cost;

	public string iconName = string.Empty;
	
	public string silhouetteIconName
	{
		get { return iconName; }
	}

	public string description
	{
		get { return Local.STR["MaterialDescription_"+name]; }
	}

}
