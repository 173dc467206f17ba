/*
 * Tests the era selection scene reached from the main menu's new-game button. It checks the six
 * era buttons' labels and previews, and the era popup's description, technology icons, top three
 * scores and lock state. It also covers starting or continuing an era. On resolves a scene path
 * through SceneQuery and fails with SceneQuery's error when nothing is found, while Shown only
 * reports whether a path resolves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EraSelectTests : Play
{
	/// <summary>
	/// Ordered as the numbered era buttons 1 to 6, and used to build both localization keys and
	/// preview texture names.
	/// </summary>
	static readonly string[] eras = { "Primitive", "Medieval", "Rustic", "Modern", "NearFuture", "FarFuture" };

	string ToEraSelect()
	{
		return Do("click StartNewGameCheckButton", "wait 1");
	}

	static T On<T>(string path) where T : Component
	{
		string error;
		GameObject go = SceneQuery.Find(path, out error);
		Assert.True(go != null, error);
		return SceneQuery.ComponentOn<T>(go);
	}

	static bool Shown(string path)
	{
		string error;
		return SceneQuery.Find(path, out error) != null;
	}

	[Fact]
	public void SixEraButtonsShowTheirHeaderAndPreview()
	{
		Assert.DoesNotContain("exception", ToEraSelect() + Do("look"));
		for (int i = 0; i < eras.Length; i++)
		{
			// For example, "3/PreviewLayer/" for the third button, Rustic.
			string button = (i + 1) + "/PreviewLayer/";
			Assert.Equal(Local.STR["Era_" + eras[i] + "_Header"], On<UILabel>(button + "LabelLayer/Label").text);
			// The texture name uses the era in lower case, for example ERA_nearfuture_preview.
			Assert.Equal("ERA_" + eras[i].ToLower() + "_preview", On<UITexture>(button + "EraPreview").mainTexture.name);
		}
	}

	[Fact]
	public void EraPopupShowsInfoTechsTopThreeAndOffersStartOnlyWhenUnlocked()
	{
		ToEraSelect();
		// Scores are recorded before the popup opens, so it shows them.
		foreach (int score in new int[] { 300, 900, 100, 500 })
			ScoreController.get.RecordEraScore(score, TechnologyEra.Primitive);

		// Two technologies: one page, so both arrows stay hidden (no era has more than eight).
		string primitive = Do("click 1/EraSelectClickButton", "wait 0.5", "look", "buttons");
		Assert.Contains(Local.STR["Era_Primitive_Description"], primitive);
		// Of 300, 900, 100 and 500 the popup ranks 900, 500 and 300, and 100 is dropped.
		Assert.Contains(string.Join(Environment.NewLine, "1.", "900", "2.", "500", "3.", "300"), primitive);
		List<string> icons = new List<string>();
		// Only TechImage sprites that are active in the scene count as shown icons.
		foreach (UISprite sprite in UnityEngine.Object.FindObjectsOfType(typeof(UISprite)))
			if (sprite.name == "TechImage" && SceneQuery.IsActive(sprite.gameObject))
				icons.Add(sprite.spriteName);
		Assert.Equal(new[] { "MATERIALS_brick_1", "MATERIALS_paper_1" }, icons.ToArray());
		Assert.False(Shown("ShiftLeftButton") || Shown("ShiftRightButton") || Shown("LockedIcon"));
		Assert.Contains("LoadIntoNewEraButton", primitive);
		Assert.DoesNotContain("LoadIntoSaveButton", primitive);

		string medieval = Do("click HideEraInfoPopupButton", "click 2/EraSelectClickButton", "wait 0.5", "look", "buttons");
		Assert.Contains(Local.STR["Era_Medieval_Description"], medieval);
		// Medieval is locked: the lock icon shows, no start button is offered and none of
		// Primitive's scores appear.
		Assert.True(Shown("LockedIcon"));
		Assert.DoesNotContain("LoadInto", medieval);
		Assert.DoesNotContain("900", medieval);
		Assert.DoesNotContain("exception", primitive + medieval);
	}

	[Fact]
	public void StartingAnEraAsksWhenASaveRunsThenGoesThroughTheIntroToItsCity()
	{
		ToEraSelect();
		string intro = Do("click 1/EraSelectClickButton", "click LoadIntoNewEraButton", "wait 1", "look");
		Assert.Contains("scene: ChapterIntro", intro);
		string city = Do("click ContinueButton", "wait 1", "look");
		Assert.Contains("scene: City", city);
		Assert.Contains(Local.STR["Tutorial_1"], city);
		Assert.Contains("House1", city);
		Assert.Contains("Market", city);
		// The first era's city holds two citizens.
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(Habitant)).Length);

		Restart();
		// Because a save now runs, starting anew asks first. Hiding the question stays on era
		// select, and StartNewButton confirms it.
		string ask = Do("click GoToEraSelectionButton", "wait 1", "click 1/EraSelectClickButton", "click LoadIntoNewEraButton", "buttons");
		Assert.Contains("StartNewButton", ask);
		string back = Do("click HideNewGameCheckPopupButton", "look", "buttons");
		Assert.Contains("scene: EraSelect", back);
		Assert.DoesNotContain("StartNewButton", back);
		string confirmed = Do("click LoadIntoNewEraButton", "click StartNewButton", "wait 1", "look");
		Assert.Contains("scene: ChapterIntro", confirmed);
		Assert.DoesNotContain("exception", intro + city + ask + back + confirmed);
	}

	[Fact]
	public void ContinuingAnEraGoesStraightToItsCityAsLeft()
	{
		ToEraSelect();
		Do("click 1/EraSelectClickButton", "click LoadIntoNewEraButton", "wait 1", "click ContinueButton", "wait 1");
		// What the player had spent there.
		ProgressionController.get.SetFunds(640);

		Restart();
		// After the restart, the era offers LoadIntoSaveButton, which opens the city with the 640
		// funds that were set.
		string offer = Do("click GoToEraSelectionButton", "wait 1", "click 1/EraSelectClickButton", "buttons");
		Assert.Contains("LoadIntoSaveButton", offer);
		string city = Do("click LoadIntoSaveButton", "look");
		Assert.Contains("scene: City", city);
		Assert.Contains("640", city);
		Assert.Contains("House1", city);
		Assert.DoesNotContain("exception", offer + city);
	}
}
