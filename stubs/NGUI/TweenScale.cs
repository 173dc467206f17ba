// Stands in for NGUI's TweenScale.
public class TweenScale : UITweener { }
