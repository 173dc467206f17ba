/// <summary>
/// Rating levels whose integer values match their names, from None to Three.
/// </summary>
public enum VariableRating
{
	None,
	One,
	Two,
	Three
}
