using System.Collections.Generic;

/// <summary>
/// The current language's strings by key. A missing key throws. The table is filled with English
/// on first use and replaced by LocalizationController.ChangeLanguage.
/// </summary>
public static class Local
{
	private static Dictionary<string, string> _STR = null;
	public static Dictionary<string, string> STR
	{
		get
		{
			if (_STR == null) {
				LocalizationController.get.ChangeLanguage ("English");
			}
			return _STR;
		}
		set { _STR = value; }
	}
}
