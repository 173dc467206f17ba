using UnityEngine;

/// <summary>
/// Shown only in the web player; on other platforms it removes itself in Start.
/// </summary>
public class FullscreenButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
		if(Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer){
			gameObject.SetActive(false);
		}
	}

	void OnClick(){
		if(Screen.fullScreen){
			Screen.fullScreen = false;
		}else{
			// Starts from the last listed resolution, but only uses a resolution found in the loop
			// below.
			var res = Screen.resolutions[Screen.resolutions.Length-1];
			bool foundResolution = false;
			float ar43 = 4f/3f;
			float ar169 = 16f/9f;
			// Searches from the end for a 4:3 or 16:9 mode; if none matches, fullscreen is not
			// entered.
			for(int i = Screen.resolutions.Length-1;i>=0;i--){
				if(Mathf.Approximately((float)Screen.resolutions[i].width/(float)Screen.resolutions[i].height,ar43) || Mathf.Approximately((float)Screen.resolutions[i].width/(float)Screen.resolutions[i].height,ar169)){
					res = Screen.resolutions[i];
					foundResolution = true;
					break;
				}
			}
			if(foundResolution){
				Screen.SetResolution(res.width,res.height,true);
			}
		}
	}
}
