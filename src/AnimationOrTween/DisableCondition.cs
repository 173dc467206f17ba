/*
 * Disable options whose values share signs with Direction: forward 1, reverse -1, none 0.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DoNotDisable = 0,
		DisableAfterForward = 1,
		DisableAfterReverse = -1,
	}
}
