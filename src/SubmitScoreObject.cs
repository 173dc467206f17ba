/*
 * Carries a score with a school code and a score hash as one serializable record. The empty
 * constructor leaves score at zero and both strings empty.
 */
using UnityEngine;

[System.Serializable]
public class SubmitScoreObject
{
	public int score;
	public string schoolCode = "";
	public string scoreHash = "";

	public SubmitScoreObject() {}

	public SubmitScoreObject(int score, string schoolCode, string scoreHash)
	{
		this.score = score;
		this.schoolCode = schoolCode;
		this.scoreHash = scoreHash;
	}
}
