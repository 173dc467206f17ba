using UnityEngine;

// REMEMBER TO SET THE DEPTH OF WIDGET SO INDICATORS APPEAR IN FRONT OF PANNEL
public class FollowWorldTarget : MonoBehaviour 
{   
	public GameObject target;
	private Camera nguiCam;

	void Update()
	{
		if (nguiCam == null)
		{
			// GUI_LAYER must be the layer the NGUI camera renders; the lookup repeats every frame
			// until a camera is found.
			nguiCam = NGUITools.FindCameraForLayer(LayerDefinitions.GUI_LAYER);
		}

		// Projects the target through the main camera to screen space, then back into the UI
		// camera's world space, so the marker tracks the object on screen.
		if (nguiCam != null)
		transform.position = GetWorldPositionFromCameraToCamera(Camera.main, nguiCam, target.transform.position);
	}
	
	Vector3 GetWorldPositionFromCameraToCamera(Camera origin, Camera destination, Vector3 position)
	{
		return GetWorldPositionFromCameraToCamera(origin, destination, position, Vector3.zero);
	}
	
	Vector3 GetWorldPositionFromCameraToCamera(Camera origin, Camera destination, Vector3 position, Vector3 screenOffset)
	{
		Vector3 screenPoint = origin.WorldToScreenPoint(position);
		screenPoint += screenOffset;
		return destination.ScreenToWorldPoint(screenPoint);
	}
}
