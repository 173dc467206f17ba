/*
 * Combination outcomes with Fail fixed at zero, so a default value reads as Fail.
 */
using UnityEngine;

public enum CombinationType {
	Fail = 0,
	Success,
	Intermediate,
}
