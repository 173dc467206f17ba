/*
 * Holds a competition's server, start and end times and a highscore link, all as strings, in a
 * serializable record.
 */
using UnityEngine;

[System.Serializable]
public class CompetitionTimesObject
{
	public string serverTime = "";
	public string startTime = "";
	public string endTime = "";
	public string highscoreUrl = "";

	public CompetitionTimesObject() {}

	public CompetitionTimesObject(string serverTime, string startTime, string endTime, string highscoreUrl)
	{
		this.serverTime = serverTime;
		this.startTime = startTime;
		this.endTime = endTime;
		this.highscoreUrl = highscoreUrl;
	}
}
