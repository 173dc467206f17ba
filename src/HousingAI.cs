/// <summary>
/// Habitant desire states ending in FadingOut, plus a two-way house facing direction.
/// </summary>
public enum HabitantState {
	NoDesire,
	UnknownDesire,
	KnownDesire_Small,
	KnownDesire_Big,
	FadingOut,
}

public enum HouseFrontDirection
{
	Right,
	Left
}
