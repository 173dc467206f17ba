/*
 * Plays the main menu through the player's command session and checks what the screen shows and
 * what PlayerPrefs hold afterwards. PlayFirstEraThenRestart creates a running save for the first
 * era, then starts a new session on the same PlayerPrefs, so later commands meet the menu a
 * returning player sees. Shown turns a scene path lookup into a yes or no, and Credits builds on
 * it to encode the credits panel as a short string. Outputs of several steps are joined so that
 * one check for "exception" covers all of them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MainMenuTests : Play
{
	static bool Shown(string path)
	{
		string error;
		// The error text is discarded and only whether Find returned an object counts, so a
		// missing path reads as not shown.
		return SceneQuery.Find(path, out error) != null;
	}

	/// <summary>
	/// A game with a running save (the first era, up to its chapter intro), then the game started again.
	/// </summary>
	void PlayFirstEraThenRestart()
	{
		Do("click StartNewGameCheckButton", "wait 1", "click 1/EraSelectClickButton", "click LoadIntoNewEraButton", "wait 1");
		// Restart keeps the PlayerPrefs folder, so the new session finds the save written above
		// when it boots.
		Restart();
	}

	[Fact]
	public void NewGameWithoutSaveGoesToEraSelect()
	{
		string menu = Do("look");
		Assert.Contains("scene: MainMenu", menu);

		string after = Do("click StartNewGameCheckButton", "wait 1", "look");
		Assert.Contains("scene: EraSelect", after);
		Assert.DoesNotContain("exception", after);
		// A fresh new game stores TutorialIndex 1, while continuing a save sets it to 0, as the
		// Continue test checks.
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialIndex"));
	}

	[Fact]
	public void BootLoadsProgressAndOpensTheLanguagesOnTheFirstLaunchOnly()
	{
		string first = Do("look", "buttons");
		// On a fresh folder the language panel opens by itself and its close button reads
		// Continue. After a restart the panel stays shut, and when it is opened by hand its close
		// button reads Back.
		Assert.Contains("HideLocalizationPanelButton  (Continue)", first);
		Assert.Equal(1000, PlayerPrefs.GetInt("Funds"));
		Assert.True(PlayerPrefs.HasKey("Stars"));

		Restart();
		string later = Do("look");
		Assert.DoesNotContain("Continue", later);
		string reopened = Do("click ShowLocalizationPanelButton", "buttons");
		Assert.Contains("HideLocalizationPanelButton  (Back)", reopened);
		Assert.DoesNotContain("exception", first + later + reopened);
	}

	[Fact]
	public void NewGameOverASaveAsksThenClearsItAndGoesToEraSelect()
	{
		PlayFirstEraThenRestart();
		// With a save present, the first click only asks: StartNewGameButton appears, and
		// ReturnToMenuButton backs out without starting a game.
		string ask = Do("click StartNewGameCheckButton", "look", "buttons");
		Assert.Contains("StartNewGameButton", ask);
		string back = Do("click ReturnToMenuButton", "look", "buttons");
		Assert.Contains("scene: MainMenu", back);
		Assert.DoesNotContain("StartNewGameButton", back);

		string started = Do("click StartNewGameCheckButton", "click StartNewGameButton", "wait 1", "look");
		Assert.Contains("scene: EraSelect", started);
		// Confirming must leave no era running and must remove the SaveStarted key.
		Assert.False(SaveController.instance.SaveIsRunningForAnyEra() || PlayerPrefs.HasKey("SaveStarted"));
		Assert.DoesNotContain("exception", ask + back + started);
	}

	[Fact]
	public void ContinueGoesToTheRunningEraAndSelectEraShowsOnceAGameExists()
	{
		string fresh = Do("buttons");
		Assert.DoesNotContain("ContinueRollingSaveButton", fresh);
		Assert.DoesNotContain("GoToEraSelectionButton", fresh);

		PlayFirstEraThenRestart();
		string menu = Do("buttons");
		Assert.Contains("GoToEraSelectionButton", menu);
		string city = Do("click ContinueRollingSaveButton", "wait 1", "look");
		Assert.Contains("scene: City", city);
		Assert.Equal(0, PlayerPrefs.GetInt("TutorialIndex"));

		Restart();
		string eras = Do("click GoToEraSelectionButton", "wait 1", "look");
		Assert.Contains("scene: EraSelect", eras);
		Assert.DoesNotContain("exception", menu + city + eras);
	}

	[Fact]
	public void ResetAndQuickStartWipeEverything()
	{
		PlayFirstEraThenRestart();
		// Continue is still on screen, but no era runs any more: it goes to era select.
		string reset = Do("click MainMenuResetButton", "click ContinueRollingSaveButton", "wait 1", "look");
		Assert.Contains("scene: EraSelect", reset);
		Assert.False(PlayerPrefs.HasKey("SaveStarted") || PlayerPrefs.HasKey("AutoShowedLanguageSelection"));

		Do("click 1/EraSelectClickButton", "click LoadIntoNewEraButton", "wait 1");
		Restart();
		string quick = Do("click MainMenuStartButton", "wait 1", "look");
		Assert.Contains("scene: City", quick);
		Assert.DoesNotContain("House1", quick);
		Assert.False(PlayerPrefs.HasKey("SaveStarted") || PlayerPrefs.HasKey("AutoShowedLanguageSelection"));
		Assert.DoesNotContain("exception", reset + quick);
	}

	[Fact]
	public void ChoosingALanguageReloadsEveryLabel()
	{
		string panel = Do("buttons");
		Assert.Contains("LanguageButton(Clone)", panel);
		// In the listing, "#2" would mark a second clone with the same name, so this checks that
		// there is a single language button.
		Assert.DoesNotContain("LanguageButton(Clone)#2", panel);

		// Strings of another language in use, then English chosen.
		Local.STR = new Dictionary<string, string>(Local.STR) { ["Continue"] = "Weiter" };
		// Local.STR was replaced by a copy with one German label, so this look shows that labels
		// are read from it. Clicking the language button must then reload the English strings.
		string other = Do("look");
		string english = Do("click LanguageButton(Clone)", "look");
		Assert.Contains("Weiter", other);
		Assert.Contains("Continue", english);
		Assert.DoesNotContain("Weiter", english);
		Assert.DoesNotContain("exception", other + english);
	}

	[Fact]
	public void CreditsShowOnePageAtATimeWithArrowsHiddenAtTheEnds()
	{
		Do("click HideLocalizationPanelButton", "click ShowCreditsPanelButton");
		Assert.Equal("1>", Credits());
		Do("click ShiftCreditsRightButton");
		Assert.Equal("<2>", Credits());
		Do("click ShiftCreditsRightButton");
		Assert.Equal("<3", Credits());
		Do("click ShiftCreditsLeftButton");
		Assert.Equal("<2>", Credits());
		Do("click HideCreditsPanelButton");
		Assert.False(Shown("creditsPanelObject"));
	}

	/// <summary>
	/// Encodes the credits panel as "&lt;" when the left arrow is visible, then the number of each
	/// visible page from 1 to 3, then "&gt;" when the right arrow is visible. The middle page gives
	/// "&lt;2&gt;", and the last page, whose right arrow is hidden, gives "&lt;3".
	/// </summary>
	static string Credits()
	{
		string shown = Shown("ShiftCreditsLeftButton") ? "<" : "";
		for (int i = 1; i <= 3; i++)
			shown += Shown("CreditsPage" + i) ? i.ToString() : "";
		return shown + (Shown("ShiftCreditsRightButton") ? ">" : "");
	}

	[Fact]
	public void QuitButtonShowsAndQuitsAndFullscreenButtonHidesOnThisPlatform()
	{
		Assert.False(Shown("FullscreenButton"));
		Do("click HideLocalizationPanelButton", "click QuitButton");
		Assert.True(session.quit);
	}
}
