/// <summary>
/// One crafted technology of the current era and the stars it earned.
/// </summary>
[System.Serializable]
public class TechRecord
{
	public BaseMaterialType materialType;
	public int starCount;

	public TechRecord ()
	{
	}

	public TechRecord (BaseMaterialType materialType, int starCount)
	{
		this.materialType = materialType;
		this.starCount = starCount;
	}
}
