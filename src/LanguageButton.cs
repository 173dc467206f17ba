/*
 * Shows a flag button for one language and asks the main menu to switch to that language when
 * clicked.
 */
using UnityEngine;
using System;

public class LanguageButton : MonoBehaviour {

	MainMenuGUI mainMenuGUI;
	string myLanguage;
		
	public void Setup(string language, string code, MainMenuGUI mainMenuGUI){
		myLanguage = language;
		this.mainMenuGUI = mainMenuGUI;
		var button = gameObject.GetComponent<UIButton>();
		// Sprite names are built from the upper-cased code, so "de" gives BUTTONS_DE_flagNormal.
		button.normalSprite = "BUTTONS_"+code.ToUpper()+"_flagNormal";
		button.pressedSprite = "BUTTONS_"+code.ToUpper()+"_flagSelected";
		button.disabledSprite = "BUTTONS_"+code.ToUpper()+"_flagActive";
	}

	void OnClick(){
		mainMenuGUI.ChangeLanguage (myLanguage);
	}
}
