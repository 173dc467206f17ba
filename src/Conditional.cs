/// <summary>
/// Three comparison modes, with Equal first and therefore the default zero value.
/// </summary>
public enum Conditional{
	Equal,
	LessThanOrEqualTo,
	GreaterThanOrEqualTo
}
