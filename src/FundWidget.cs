using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the player's funds in scenes that have it; instance is null elsewhere.
/// </summary>
public class FundWidget : MonoBehaviour
{
	public static FundWidget instance;

	public UILabel fundLabel;

	public int flashFontSize = 50;
	public Color flashNegativeColor = Color.red;
	public Color flashPositiveColor = Color.green;
	public float flashTime = 1;

	private int startingFontSize;
	private Color startingColor;

	void Awake ()
	{
		instance = this;
		startingFontSize = fundLabel.fontSize;
		startingColor = fundLabel.color;
	}

	void Start ()
	{
		SetFundLabel (ProgressionController.get.funds);
	}

	public void SetFundLabel (int funds)
	{
		fundLabel.text = funds.ToString ();
	}

	/// <summary>
	/// A new flash stops the one running, so the label never stays at the flash size.
	/// </summary>
	public void FlashFund (bool gained)
	{
		StopCoroutine ("DoFlashFund");
		StartCoroutine ("DoFlashFund", gained);
	}

	/// <summary>
	/// Same as CraftingGUI.FlashCostLabel: half of flashTime to reach flashFontSize, half to return.
	/// </summary>
	private IEnumerator DoFlashFund (bool gained)
	{
		fundLabel.color = gained ? flashPositiveColor : flashNegativeColor;

		float halfFlashTime = flashTime / 2;
		float startTime = Time.time;
		float elapsed;
		do {
			elapsed = Time.time - startTime;
			fundLabel.fontSize = Mathf.RoundToInt (Mathf.Lerp (startingFontSize, flashFontSize, elapsed / halfFlashTime));
			yield return 0;
		} while (elapsed < halfFlashTime);

		startTime = Time.time;
		do {
			elapsed = Time.time - startTime;
			fundLabel.fontSize = Mathf.RoundToInt (Mathf.Lerp (flashFontSize, startingFontSize, elapsed / halfFlashTime));
			yield return 0;
		} while (elapsed < halfFlashTime);

		fundLabel.color = startingColor;
		fundLabel.fontSize = startingFontSize;
	}
}
