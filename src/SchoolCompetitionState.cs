/// <summary>
/// Competition lifecycle states, with NotStarted first and therefore the default zero value.
/// </summary>
public enum SchoolCompetitionState
{
	NotStarted,
	Running,
	Over
}
