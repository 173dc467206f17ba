using System;
/// <summary>
/// Details to create a set of pieces on base materials
/// </summary>
[Serializable]
public class LevelSet
{
	//Public variables
	public BaseMaterialType tierOne;
	public BaseMaterialType tierTwo;
	public BaseMaterialType tierThree;
	/// <summary>
	/// Starts as an empty string rather than null on construction.
	/// </summary>
	public string name = string.Empty;	
}
