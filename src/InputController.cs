/*
 * Collects pointer input each frame and routes it either to clickable objects or to the camera.
 * Update first adds a mouse container if a button is active and none exists. It then updates each
 * container, raycasts its screen position in 2D and, on a hit carrying Input_Clickable, forwards
 * releases to that object. Positions with no hit go to MainCamera's input list. The singleton is
 * found in the scene, or instantiated from a Resources prefab on first access.
 */
using UnityEngine;
using System.Collections.Generic;


public class InputController : MonoBehaviour 
{
	#region Singleton
	private static InputController _instance;
	public static InputController instance 
	{
		get
		{
			if(_instance == null)
			{
				//! Checking to see if the instance is already present in the scene or not.
				//! If present then assing to _instance.
				//! If not present then instantiate one and then do the Init.
				_instance = FindObjectOfType(typeof(InputController)) as InputController;
				if(_instance == null)
				{
                    GameObject go = Instantiate(Resources.Load("Stimulate/Instantiated/InputController", typeof(GameObject))) as GameObject;
					_instance = go.GetComponent<InputController>();
					_instance.Init();
				}
			}
			return _instance;
		}
	}

	protected void Init()
	{
		
	}
	
	#endregion

	protected RaycastHit2D _rayHit2D;
	protected Transform _mouseTransform;
	protected Input_Clickable _ipc;

	protected List<InputContainer> _inputs = new List<InputContainer>();
	
	public List<InputContainer> inputs
	{
		get {return _inputs;}
		set {_inputs = value;}
	}

	void Update()
	{
		ComputerUpdate();
		if(inputs != null && inputs.Count >= 1)
		{
			// Iterates over a copy because InputContainer.Update can remove itself from this same
			// list during the loop.
			foreach(InputContainer inputContainer in inputs.ToArray())
			{
				inputContainer.Update();

				_mouseTransform = GetTransformFromInput(inputContainer.position);
				// A hit object without Input_Clickable reaches neither target; only positions with
				// no hit go to the camera.
				if(_mouseTransform != null)
				{
					_ipc = _mouseTransform.GetComponent<Input_Clickable>();
					if(_ipc != null)
					{
						InputClickable(_ipc, inputContainer);
					}
				}
				else
				{
					MainCamera.instance.inputs.Add(inputContainer);
				}
			}
		}


	}
	
	protected void DeviceUpdate()
	{
		if(Input.touchCount >= 1)
		{
		
			foreach(Touch t in Input.touches)
			{
				var existing = inputs.Find(delegate(InputContainer obj){return obj.touch.fingerId == t.fingerId;});
				
				if(existing == null)
				{
					InputContainer newContainer = new InputContainer(t);
					inputs.Add(newContainer);
				}
				else
				{
					existing.touch = t;
				}
			}
		}
	}

	protected void ComputerUpdate()
	{
		if(Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
		{
			// Only one mouse container exists at a time. While one is still in the list, even in
			// RELEASE awaiting removal, no new container is added.
			if(inputs.Count == 0)
			{
				InputContainer newContainer = new InputContainer(Input.mousePosition);
				inputs.Add(newContainer);
			}
		}
	}

	protected Transform GetTransformFromInput(Vector2 position) {		
		// The screen position is converted to world space with MainCamera's camera before the 2D
		// cast.
		_rayHit2D = Physics2D.Raycast(MainCamera.instance.camera.ScreenToWorldPoint(position), Vector3.forward, float.PositiveInfinity);
		if(_rayHit2D.transform != null) 
		{						
			return _rayHit2D.transform;
		}
		return null;  
	}

	protected void InputClickable(Input_Clickable ipClick, InputContainer ipContainer) 
	{  
		// Only the RELEASE frame fires a click, so pressing and holding over an object does
		// nothing until the button comes up.
		if(ipContainer.inputState == InputContainer.InputState.RELEASE) 
		{
			ipClick.ClickedObject(ipContainer);			
		} 
	}   

}
