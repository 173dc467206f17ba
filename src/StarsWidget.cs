using UnityEngine;

/// <summary>
/// Shows the player's star total in scenes that have it; instance is null elsewhere.
/// </summary>
public class StarsWidget : MonoBehaviour
{
	public static StarsWidget instance;

	public UILabel starsLabel;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		SetStarsLabel (ProgressionController.get.stars);
	}

	public void SetStarsLabel (int stars)
	{
		starsLabel.text = stars.ToString ();
	}
}
