using UnityEngine;

public class TutorialNextButtonSimple : MonoBehaviour
{
	public UILabel textLabel;
	public bool dontAutoContinueTutorialStep = false;
	public bool endTutorialOnContinue = false;

	/** Used for multi-bubble tutorial messages.  NOTE: this array does not include the FIRST
	 * message...  so the total messages are the ORIGINAL message + the number of items in the array.  */ 
	public string[] additionalPagesLookups = new string[] { };

	int pageIndex = 0;

	void OnClick()
	{
		// Each click shows extra pages until all are used up; only after that does the click act
		// on the step.
		if (additionalPagesLookups.Length > 0 && pageIndex < additionalPagesLookups.Length)
		{
			pageIndex++;
			textLabel.text = Local.STR[additionalPagesLookups[pageIndex - 1]];
		}
		else if (endTutorialOnContinue)
		{
			TutorialController.instance.ClearTutorial();
		}
		else if (dontAutoContinueTutorialStep)
		{
			TutorialController.instance.HideCurrentStep();
		}
		else
		{
			TutorialController.instance.MoveToNextTutorialSimple();
		}
	}

	/// <summary>
	/// index must be from 1 to the array length; 0 indexes -1 and throws.
	/// </summary>
	public void JumpToAdditionalPageIndex(int index)
	{
		pageIndex = index;
		textLabel.text = Local.STR[additionalPagesLookups[pageIndex - 1]];
	}
}
