/*
 * Destroys its GameObject once the delay passed to KillTimer has elapsed; each call starts its own
 * timer.
 */
using UnityEngine;
using System.Collections;

public class KillMe : MonoBehaviour 
{
	public void KillTimer (float time) 
	{
		StartCoroutine(DoKillTimer(time));
	}

	IEnumerator DoKillTimer (float time) 
	{
		yield return new WaitForSeconds(time);

		Destroy(this.gameObject);
	}
}
