using System;

/// <summary>
/// Link from a recipe cell to the cell it is made from. A row or col of -1 means the cell is found
/// by its material instead.
/// </summary>
[Serializable]
public class PreviousMaterialCoordinatePair
{
	public int row = -1;
	public int col = -1;
	public BaseMaterialType mat;
}
