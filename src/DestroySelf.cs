/*
 * Destroys its own GameObject once the inspector-set time has passed after Start.
 */
using UnityEngine;
using System.Collections;

public class DestroySelf : MonoBehaviour 
{
	public float time = 0.0f;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(DoKillTimer(this.time));
	}

	IEnumerator DoKillTimer (float time) 
	{
		yield return new WaitForSeconds(time);

		Destroy(this.gameObject);
	}
}
