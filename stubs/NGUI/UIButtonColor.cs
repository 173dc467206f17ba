// Stands in for NGUI's UIButtonColor: the button state that press and release change.
public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Pressed,
		Disabled,
	}

	protected State mState = State.Normal;

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}
}
