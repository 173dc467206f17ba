using UnityEngine;

/// <summary>
/// The "TutorialsPanel" TutorialController looks up in City, RecipeSelection and Crafting: the
/// skip button and label, and one hidden "Tutorial_n" object per step of the scene, with its
/// speech bubble text and, where the step goes on by a click, its continue button.
/// </summary>
public static class Tutorials
{
	public static GameObject Panel(GameObject parent)
	{
		GameObject panel = Kit.Obj("TutorialsPanel", parent);
		Kit.Obj<SkipTutorialButton>("SkipButton", panel, false);
		GameObject skipLabel = Kit.Obj("SkipLabel", panel, false);
		skipLabel.AddComponent<UILabel>();
		skipLabel.AddComponent<LocalizeLabel>().lookup = "Tutorial_Skip";
		return panel;
	}

	/// <summary>
	/// A hidden step whose speech bubble shows the "Tutorial_n" text.
	/// </summary>
	public static GameObject Step(GameObject panel, int n)
	{
		GameObject step = Kit.Obj("Tutorial_" + n, panel, false);
		GameObject bubble = Kit.Obj("SpeechBubble", step);
		bubble.AddComponent<UISprite>();
		GameObject text = Kit.Obj("Text", bubble);
		text.AddComponent<UILabel>();
		text.AddComponent<LocalizeLabel>().lookup = "Tutorial_" + n;
		return step;
	}

	/// <summary>
	/// The step's "SpeechBubble/ContinueButton", carrying T (TutorialNextButtonSimple or the
	/// step's button hack).
	/// </summary>
	public static T Continue<T>(GameObject step) where T : Component
	{
		GameObject bubble = step.transform.FindChild("SpeechBubble").gameObject;
		return Kit.Obj<T>("ContinueButton", bubble);
	}

	/// <summary>
	/// A step that goes on with a plain continue button; its text label is the bubble's text.
	/// </summary>
	public static TutorialNextButtonSimple Next(GameObject panel, int n)
	{
		GameObject step = Step(panel, n);
		TutorialNextButtonSimple next = Continue<TutorialNextButtonSimple>(step);
		next.textLabel = step.transform.FindChild("SpeechBubble/Text").GetComponent<UILabel>();
		return next;
	}
}
