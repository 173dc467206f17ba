/*
 * Pans the main camera from pointer input that InputController passes in when it hits no 2D
 * collider. Update moves the camera while a single input is held and not over NGUI, clears the
 * inputs, clamps x so the view stays inside an 82-unit-wide map, and pins y to 0. The resulting x
 * is stored in SaveController, and Awake restores it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainCamera : MonoBehaviour
{
	#region Singleton
	private static MainCamera _instance;
	public static MainCamera instance 
	{
		get
		{
			if(_instance == null)
			{
				//! Checking to see if the instance is already present in the scene or not.
				//! If present then assing to _instance.
				//! If not present then instantiate one and then do the Init.
				_instance = FindObjectOfType(typeof(MainCamera)) as MainCamera;
				if(_instance == null)
				{
					GameObject go = Instantiate(Resources.Load("Stimulate/Prefabs/MainCamera",typeof(GameObject))) as GameObject;
					_instance = go.GetComponent<MainCamera>();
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
	
	protected List<InputContainer> _inputs = new List<InputContainer>();
	public List<InputContainer> inputs
	{
		get {return _inputs;}
		set {_inputs = value;}
	}

	public Vector2 cameraMinValues;
	public Vector2 cameraMaxValues;

    public float minX;
    public float maxX;

	public float scaleFactor = 0.75f;
    private float mapX = 82f;
	void Awake()
	{
		transform.position = new Vector3(SaveController.instance.camX, transform.position.y, transform.position.z);

	}

	void Update()
	{
		if(inputs.Count >= 1)
		{
			
			if(inputs.Count == 1)
			{
                if (inputs[0].inputState == InputContainer.InputState.HOLD && !IsNGUIHitOrDraggingItemInNGUI(inputs[0].position))
                {
                    // The delta is previous minus current, so the camera moves against the drag,
                    // scaled by frame time and scaleFactor. Any y change is undone by the clamp
                    // below.
                    transform.position += new Vector3(inputs[0].deltaPosition.x * Time.deltaTime * scaleFactor, inputs[0].deltaPosition.y * Time.deltaTime * scaleFactor, 0f);
				}

                else if (inputs[0].inputState == InputContainer.InputState.RELEASE)
				{
                    AddDrag(inputs[0].deltaPosition);
				}
			}
            
			// Inputs are cleared every frame, so two or more simultaneous inputs move nothing.
			inputs.Clear();
		}

        float camHeight = Camera.main.orthographicSize;
        float camWidth = camHeight * Screen.width / Screen.height;

        // For example, orthographicSize 5 on a 1600x900 screen gives a half-width of 5*1600/900 ≈
        // 8.89, so x is clamped to about [-32.11, 32.11].
        minX = camWidth - mapX / 2;
        maxX = mapX / 2 - camWidth;

        Vector3 clampedPosition = transform.position;
        
		clampedPosition.x = Mathf.Clamp(clampedPosition.x, minX, maxX);
        clampedPosition.y = 0;
        transform.position = clampedPosition;

		SaveController.instance.camX = transform.position.x;
	}

    private bool IsNGUIHitOrDraggingItemInNGUI(Vector3 screenPos)
    {
        RaycastHit rayHit;

        // The GUI layer is the layer whose camera is used to test for UI hits.
        Camera NGUICameraUI = NGUITools.FindCameraForLayer(LayerDefinitions.GUI_LAYER);

        Ray NGUIscreenPointRay = NGUICameraUI.ScreenPointToRay(screenPos);

        if (Physics.Raycast(NGUIscreenPointRay, out rayHit))
        {
            return true;
        }

        // A drag-drop root with any child counts as a drag in progress and also blocks panning.
        if (UIDragDropRoot.root != null && UIDragDropRoot.root.childCount > 0)
        {
            return true;
        }

        return false;
    }

	protected void AddDrag(Vector2 drag)
	{

	}

	public Vector2 WorldPositionFromCameraToCamera(Camera camTo, Vector2 position)
	{
		return  WorldPositionFromCameraToCamera(camera, camTo, position);
	}
	/// <summary>
	/// Projects the point to screen space with camFrom and back to world space with camTo. Holding
	/// the screen point in a Vector2 drops its depth, so camTo unprojects at depth 0.
	/// </summary>
	public Vector2 WorldPositionFromCameraToCamera(Camera camFrom, Camera camTo, Vector2 position)
	{
		Vector2 screenPos = camFrom.WorldToScreenPoint(position);

		return camTo.ScreenToWorldPoint(screenPos);
	}

}
