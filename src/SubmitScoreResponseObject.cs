/*
 * Holds a single highscore link string in a serializable record; it stays empty unless the
 * constructor sets it.
 */
using UnityEngine;

[System.Serializable]
public class SubmitScoreResponseObject
{
	public string highscoreUrl = "";

	public SubmitScoreResponseObject() {}

	public SubmitScoreResponseObject(string highscoreUrl)
	{
		this.highscoreUrl = highscoreUrl;
	}
}
