using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LanguageTable
{
	public string code = string.Empty;
	public Dictionary<string, string> strings = new Dictionary<string, string> ();
}

public class LocalizationController : MonoBehaviour
{
	private static LocalizationController instance = null;
	public static LocalizationController get { get {
			if (instance == null) instance = Resources.Load ("Stimulate/EditMode/LocalizationController", typeof(LocalizationController)) as LocalizationController;
			return instance;
		} }

	public LanguageTable[] tables = new LanguageTable[0];

	/// <summary>
	/// Copies the table whose code Utilities.GetLanguageCode gives for the name into Local.STR; an
	/// unknown code logs an error and keeps the current strings.
	/// </summary>
	public void ChangeLanguage (string languageName)
	{
		string code = Utilities.GetLanguageCode (languageName);
		foreach (LanguageTable table in tables) {
			if (table.code == code) {
				Local.STR = new Dictionary<string, string> (table.strings);
				return;
			}
		}

		Debug.LogError ("No strings for language code " + code);
	}
}
