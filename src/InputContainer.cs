/*
 * Tracks one pointer across frames as a small state machine of DOWN, HOLD and RELEASE, with the
 * current and previous positions and the per-frame delta. InputController creates the containers
 * and calls Update on each one every frame. Once a container has reached RELEASE, its next Update
 * removes it from InputController's shared list and sets it to NONE.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputContainer
{
	public enum InputState { NONE, DOWN, HOLD, RELEASE };
	 
	public InputState inputState;
	
	public InputContainer(Vector2 position, Touch? touch)
	{
		inputState = InputState.DOWN;
		
		this.position = position;
		previousPosition = position;
		
		if(touch.HasValue)
		{
			this.touch = touch.Value;
		}
	}
	
	public InputContainer(Vector2 position) : this(position, null) {}
	
	public InputContainer(Touch touch) : this(touch.position, touch)	{}
	
	public Vector2 position = Vector2.zero;
	public Vector2 previousPosition = Vector2.zero;
	
	public Vector2 deltaPosition = Vector2.zero;
	
	public Touch touch {get; set;}

	protected List<InputContainer> inputs
	{
		get {return InputController.instance.inputs;}
		set {InputController.instance.inputs = value;}
	}

	public void Update()
	{		
		// A container removes itself here. Its owner must therefore iterate over a copy of the
		// list when calling Update.
		if(inputState == InputState.RELEASE || inputState == InputState.NONE)
		{
			if(inputs.Contains(this))
			{
				inputs.Remove(this);
			}
			
			inputState = InputState.NONE;
		}
		else
		{
			previousPosition = position;
							
			
			ComputerUpdate();

			
			// The delta is previous minus current, so it points opposite to the movement. Moving
			// the mouse from x=100 to x=130 gives deltaPosition.x = -30.
			deltaPosition = previousPosition - position;		
		}
	}
	
	private void ComputerUpdate()
	{		
		position = Input.mousePosition;
		
		// When none of the three mouse checks holds this frame, inputState keeps its previous
		// value.
		if(Input.GetMouseButtonDown(0))
		{
			inputState = InputState.DOWN;
		}
		else if(Input.GetMouseButton(0))
		{
			inputState = InputState.HOLD;
		}
		else if(Input.GetMouseButtonUp(0))
		{
			inputState = InputState.RELEASE;
		}
	}
	
	private void DeviceUpdate()
	{		
		position= touch.position;
		
		switch(touch.phase)
		{
		case TouchPhase.Began:
			inputState = InputState.DOWN;
			previousPosition = position;
			break;
			
		case TouchPhase.Canceled:
		case TouchPhase.Ended:
			inputState = InputState.RELEASE;
			break;
			
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			inputState = InputState.HOLD;
			break;
		}
	}
}
