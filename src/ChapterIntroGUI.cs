using UnityEngine;

/// <summary>
/// The chapter intro before an era's city. After the last era it shows the game's ending instead,
/// and its continue returns to the main menu.
/// </summary>
public class ChapterIntroGUI : MonoBehaviour {

	public GameObject endingObject = null;

	void Start () {
		endingObject.SetActive(PlayerPrefs.GetInt(Globals.EndingIdentifier) == 1);
	}

	public void Continue() {
		Sounds.get.PlayButtonClick();
		if (PlayerPrefs.GetInt(Globals.EndingIdentifier) == 1) {
			PlayerPrefs.DeleteKey(Globals.EndingIdentifier);
			LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.MainMenu);
		}
		else {
			LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.City);
		}
	}
}
