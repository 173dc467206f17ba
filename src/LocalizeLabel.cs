/*
 * Fills this object's UILabel with the Local.STR entry for lookup at Start, and again on each
 * UpdateText call.
 */
using UnityEngine;

public class LocalizeLabel : MonoBehaviour 
{
	public string lookup = "";

	void Start ()
	{
		UpdateText();
	}

	public void UpdateText()
	{
		gameObject.GetComponent<UILabel>().text = Local.STR[lookup];
	}
}
