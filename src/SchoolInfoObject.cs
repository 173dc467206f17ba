/*
 * Holds a school's name, code and highscore link in a serializable record. The empty constructor
 * leaves all three strings empty.
 */
using UnityEngine;

[System.Serializable]
public class SchoolInfoObject
{
	public string name = "";
	public string code = "";
	public string highscoreUrl = "";

	public SchoolInfoObject() {}

	public SchoolInfoObject(string name, string code, string highscoreUrl)
	{
		this.name = name;
		this.code = code;
		this.highscoreUrl = highscoreUrl;
	}
}
