using UnityEngine;

/// <summary>
/// The ChapterIntro scene: ChapterIntroGUI with the ending text it shows after the last era, and
/// the button that goes on.
/// </summary>
public static class ChapterIntroScene
{
	public static void Build()
	{
		GameObject uiRoot = Kit.UIRoot();
		GameObject guiObject = Kit.Obj("ChapterIntroGUI", uiRoot);
		ChapterIntroGUI gui = guiObject.AddComponent<ChapterIntroGUI>();
		gui.endingObject = Kit.Obj("endingObject", guiObject, false);
		gui.endingObject.AddComponent<UILabel>();
		gui.endingObject.AddComponent<LocalizeLabel>().lookup = "GUI_Ending_Text";
		Kit.Button("ContinueButton", guiObject, gui.Continue);
	}
}
