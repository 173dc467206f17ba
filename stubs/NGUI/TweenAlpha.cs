// Stands in for NGUI's TweenAlpha.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
}
