// Stands in for NGUI's RealTime: unscaled time, which is game time here.
using UnityEngine;

public class RealTime : MonoBehaviour
{
	public static float time
	{
		get { return Time.time; }
	}
}
