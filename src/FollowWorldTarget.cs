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
			// Layer 9 must be the layer the NGUI camera renders; the lookup repeats every frame
			// until a camera is found.
			nguiCam = NGUITools.FindCameraForLayer(9);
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
		Vector3 newPoint = destination.ScreenToWorldPoint(screenPoint);
		
		return newPoint;
	}
}
