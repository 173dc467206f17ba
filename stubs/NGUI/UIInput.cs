// Stands in for NGUI's UIInput: typed text goes to its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	public string value
	{
		get { return (label != null) ? label.text : ""; }
		set { if (label != null) label.text = value; }
	}

	void Awake()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label == null)
		{
			GameObject go = NGUITools.AddChild(gameObject);
			go.name = "Label";
			label = go.AddComponent<UILabel>();
		}
	}
}
