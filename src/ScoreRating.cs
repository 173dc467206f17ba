/// <summary>
/// Star ratings whose integer values equal their star counts, from zero to three.
/// </summary>
public enum ScoreRating
{
	NoStars,
	OneStar,
	TwoStars,
	ThreeStars
}
