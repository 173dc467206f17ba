/*
 * On Start, writes the current UTC date as month name, day and year into this object's UILabel.
 */
using UnityEngine;
using System;

public class DateLabel : MonoBehaviour
{
	void Start ()
	{
		DateTime utc = DateTime.UtcNow;
		gameObject.GetComponent<UILabel>().text = utc.ToString("MMMM dd, yyyy");
	}
}
