/*
 * Sends gameplay milestones as Unity Analytics custom events through one shared controller. The
 * instance getter returns a controller already in the scene or creates one from a Resources
 * prefab. Each Log method pairs a fixed event name with a dictionary of its parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class AnalyticsController : MonoBehaviour
{
	protected static AnalyticsController _instance;

	public static AnalyticsController instance
	{
		get
		{
			if (_instance == null) {
				
				_instance = FindObjectOfType(typeof(AnalyticsController)) as AnalyticsController;
				
				// Init, which starts the SDK, runs only on this creation path; a controller found
				// in the scene is returned without it.
				if (_instance == null) {
					_instance = Instantiate( Resources.Load("Stimulate/Instantiated/AnalyticsController", typeof(AnalyticsController)) ) as AnalyticsController;
					_instance.Init ();
				}
			}
			
			return _instance;
		}
	}

	private void Init ()
	{
		UnityAnalytics.StartSDK ("YOUR_UNITY_ANALYTICS_APP_ID");
	}

	/// <summary>
	/// Calling this through instance still runs the getter, so it can be used just to make sure the
	/// controller exists.
	/// </summary>
	public void Touch ()
	{
		// do nothing
	}


	/*
	 * Event Logging
	 */

	// Log new game started event
	public void LogNewGameStarted ()
	{
		UnityAnalytics.CustomEvent ("newGameStarted", new Dictionary<string, object> {
			// empty
		});
	}

	// Log era completed event
	public void LogEraCompleted (TechnologyEra era, int score)
	{
		// The era is sent as its enum name string, not its number.
		UnityAnalytics.CustomEvent ("eraCompleted", new Dictionary<string, object> {
			{ "era", era.ToString () },
			{ "score", score }
		});
	}

	// Log game complete event
	public void LogGameCompleted (int numAchievementsUnlocked)
	{
		UnityAnalytics.CustomEvent ("gameCompleted", new Dictionary<string, object> {
			{ "numAchievementsUnlocked", numAchievementsUnlocked }
		});
	}

	// log achievement unlocked event
	public void LogAchievementUnlocked (string achievement)
	{
		UnityAnalytics.CustomEvent ("achievementUnlocked", new Dictionary<string, object> {
			{ "achievement", achievement }
		});
	}

	// log submitted score for school
	public void LogSubmittedSchoolScore (string school, int score)
	{
		UnityAnalytics.CustomEvent ("submittedSchoolScore", new Dictionary<string, object> {
			{ "school", school },
			{ "score", score }
		});
	}
}
