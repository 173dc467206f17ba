using System;

/// <summary>
/// One cell of a recipe tree: the material it stands for, the cells it is made from, and the
/// popup that explains the step (up to three ingredients and one tool, each with its image type).
/// Undefined means no material or tool.
/// </summary>
[Serializable]
public class RecipeLayoutElement
{
	public bool use;
	public BaseMaterialType material;
	/// <summary>
	/// A second material that also lights the cell.
	/// </summary>
	public BaseMaterialType alternateSuccessCriteria;
	public PreviousMaterialCoordinatePair[] previousMaterials = new PreviousMaterialCoordinatePair[0];

	public string descriptionLookup = string.Empty;
	/// <summary>
	/// Shown when the step is first reached; empty shows nothing.
	/// </summary>
	public string completionTextLookup = string.Empty;

	public BaseMaterialType mat1;
	public ImageType mat1ImageType;
	public BaseMaterialType mat2;
	public ImageType mat2ImageType;
	public BaseMaterialType mat3;
	public ImageType mat3ImageType;
	public InteractionToolType tool;
	public ImageType toolImageType;
}
