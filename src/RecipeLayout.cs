using System;

/// <summary>
/// The recipe tree as a fixed grid of 3 rows and 6 columns, indexed [row, col].
/// </summary>
[Serializable]
public class RecipeLayout
{
	public RecipeLayoutElement[,] elements;

	/// <summary>
	/// Starts with every cell unused.
	/// </summary>
	public RecipeLayout()
	{
		elements = new RecipeLayoutElement[3, 6];
		for(int row = 0; row < 3; row++)
		{
			for(int col = 0; col < 6; col++)
			{
				elements[row, col] = new RecipeLayoutElement();
			}
		}
	}
}
