/// <summary>
/// An object that Utilities.GetRandomObject can draw with a weight.
/// </summary>
public interface IProbabilityObject
{
	float GetProbability();
}
