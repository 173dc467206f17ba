/// <summary>
/// Six building kinds numbered 0 to 5, with House2 last rather than beside House1.
/// </summary>
public enum BuildingType
{
	House1,
	Hospital,
	Industry,
	PowerPlant,
	Market,
	House2
}
