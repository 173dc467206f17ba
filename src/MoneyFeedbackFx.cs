/*
 * Floats a label upward by moveDistance over effectTime seconds, then destroys it. The first half
 * of the time moves it halfway at full opacity, and the second half moves it the rest of the way
 * while alpha fades from one to zero.
 */
using UnityEngine;
using System.Collections;

public class MoneyFeedbackFx : MonoBehaviour 
{
	private float effectTime = 0.8f; // Time for effect to move moveDistance and fade out
	private float moveDistance = 0.25f;

	UILabel _myLabel;
	/// <summary>
	/// Fetches the UILabel on first use and caches it.
	/// </summary>
	UILabel myLabel
	{
		get
		{
			if (_myLabel == null)
			{
				_myLabel = gameObject.GetComponent<UILabel>();
			}

			return _myLabel;
		}
		set
		{
			_myLabel = value;
		}
	}

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(DoEffect ());
	}

	IEnumerator  DoEffect () 
	{
		Vector3 startPos = gameObject.transform.position;
		Vector3 intermediatePos = startPos + Vector3.up*moveDistance/2.0f;
		Vector3 endPos = startPos + Vector3.up*moveDistance;

		float start = Time.time;
		// With the defaults, each phase lasts 0.4 s and covers 0.125 units.
		float moveTime = effectTime/2.0f;
		float elapsed = 0.0f; 

		// Move up half of trip
		do
		{
			elapsed = Time.time - start;
			// Lerp clamps its fraction to one, so the final frame after moveTime lands exactly on
			// intermediatePos.
			gameObject.transform.position = Vector3.Lerp(startPos, intermediatePos, elapsed/moveTime);
			yield return 0;
		} while(elapsed < moveTime);

		// Resetting start makes elapsed in the second phase count from zero again.
		start = Time.time;

		// Move the rest of the way
		do
		{
			elapsed = Time.time - start;
			gameObject.transform.position = Vector3.Lerp(intermediatePos, endPos, elapsed/moveTime);
			myLabel.alpha = Mathf.Lerp(1.0f, 0.0f, elapsed/moveTime);
			yield return 0; 
		} while(elapsed < moveTime );

		NGUITools.Destroy (gameObject);
	}
}
