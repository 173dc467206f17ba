using UnityEngine;

/// <summary>
/// The ChapterIntro scene: no controller exists for it, only the button that goes on to City.
/// </summary>
public static class ChapterIntroScene
{
	public static void Build()
	{
		GameObject uiRoot = Kit.UIRoot();
		SceneChangeButton toCity = Kit.Obj<SceneChangeButton>("ContinueButton", uiRoot);
		toCity.levelToLoad = LevelLoader.LevelNames.City;
	}
}
