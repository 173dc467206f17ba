/*
 * Deactivates its GameObject after the delay passed to DisableTimer; each call starts a separate
 * timer.
 */
using UnityEngine;
using System.Collections;

public class DisableMe : MonoBehaviour 
{
	public void DisableTimer (float time) 
	{
		StartCoroutine(DoDisableTimer(time));
	}

	IEnumerator DoDisableTimer (float time) 
	{
		yield return new WaitForSeconds(time);

		gameObject.SetActive(false);
	}
}
