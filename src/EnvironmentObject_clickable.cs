using UnityEngine;

/// <summary>
/// Environment object that reacts to taps: InputController hands a release over its collider to
/// the Input_Clickable on the same object, which calls ClickedObject while the object is shown.
/// </summary>
public class EnvironmentObject_clickable : EnvironmentObject
{
	protected Input_Clickable _clickable;
	public Input_Clickable clickable
	{
		get
		{
			if(_clickable == null)
			{
				_clickable = GetComponent<Input_Clickable>();
				if(_clickable == null)
				{
					_clickable = gameObject.AddComponent<Input_Clickable>();
				}
			}
			return _clickable;
		}
	}

	/// <summary>
	/// Call once: each call adds another handler.
	/// </summary>
	public void SubscribeToClickable()
	{
		clickable.clickedObject_event += ClickedObject;
		clickable.isEnabled = true;
	}

	/// <summary>
	/// A hidden object is not clickable.
	/// </summary>
	public override void SetEnvironmentObjectState(bool visible)
	{
		base.SetEnvironmentObjectState(visible);
		clickable.isEnabled = visible;
	}

	protected virtual void ClickedObject(InputContainer ic)
	{
	}
}
