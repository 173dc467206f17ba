/*
 * Forwards a click to its clickedObject_event handlers, but only while isEnabled is true, which is
 * false until some code sets it.
 */
using UnityEngine;
using System;

public class Input_Clickable : MonoBehaviour
{
    public bool isEnabled { get; set; }
	
	public Action<InputContainer> clickedObject_event;
	
	public void ClickedObject(InputContainer ic) 
	{  
        if (isEnabled && clickedObject_event != null)
        {
			clickedObject_event(ic);
		}
	}
}
