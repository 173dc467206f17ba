// Stands in for NGUI's TweenPosition.
public class TweenPosition : UITweener { }
