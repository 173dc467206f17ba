/*
 * Persistent scene loader that switches between the named scenes and runs per-scene setup and
 * teardown. LoadLevel tears down the current scene, records the new level, shows a loading screen
 * and loads the scene named like the enum value. OnLevelWasLoaded then initializes controllers for
 * the new scene and pokes the tutorial. The first instance loads the saved game and survives scene
 * loads, and any duplicate destroys itself.
 */
using System;
using UnityEngine;

public class LevelLoader : MonoBehaviour
{
    public enum LevelNames { MainMenu, City, Crafting, RecipeSelection, ChapterIntro, EraSelect };

    protected static LevelLoader _instance;

	private bool _wasSetup = false;

	#region GFX and UI stuff
	public Texture2D black;
	public Texture2D logo;
	private bool showGUI = false;

	public GUIStyle labelStyle;
	
	private float startLoadTime = 0f;
	#endregion

    public LevelNames _currentLevel;

    private bool activateLoadingScreenForTablets = true;
    /// <summary>
    /// Update hides the loading screen once Time.time passes the load start plus this many seconds.
    /// </summary>
    private float minLoadTime = 0.7f; //seconds
   

	public static LevelLoader instance 
	{
		get
		{
			if(_instance == null)
			{
				//! Checking to see if the instance is already present in the scene or not.
				//! If present then assing to _instance.
				//! If not present then instantiate one and then do the Init.
				_instance = FindObjectOfType(typeof(LevelLoader)) as LevelLoader;
				if(_instance == null)
				{
                    _instance = Instantiate(Resources.Load("Stimulate/Instantiated/LevelLoader", typeof (LevelLoader))) as LevelLoader;
					_instance.Init();
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
        Init();
	}

	void OnGUI()
	{
        bool platformWithLoadingScreen = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
        bool showGUIThisFrame = showGUI && platformWithLoadingScreen && activateLoadingScreenForTablets; 

		if(showGUIThisFrame)
		{
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),black);
		
			// Centers the logo horizontally and lifts it 100 pixels above center. The logo's
			// bottom is at center plus half its height minus 100, and the label's top at center
			// plus half the logo height minus 70, so the label sits 30 pixels below the logo.
			Rect logoRect = new Rect(Screen.width/2-logo.width/2,Screen.height/2 - logo.height/2 -100,logo.width,logo.height);
			GUI.DrawTexture(logoRect,logo);

            GUIContent label = new GUIContent(Local.STR["LoadingScreen_LoadLabel"]);
			Rect labelRect = GUILayoutUtility.GetRect(label, labelStyle);
            Rect loadingLabelPosition = new Rect(Screen.width/2 - labelRect.width/2, Screen.height/2 + logo.height/2 - 70,labelRect.width,labelRect.height);
            GUI.Label(loadingLabelPosition, Local.STR["LoadingScreen_LoadLabel"], labelStyle);
		}
	}

    void Update()
    {
        // Force a hide after delay, because Android doesn't trigger OnLevelLoad / OnLevelWasLoaded!
        if (Time.time > startLoadTime + minLoadTime)
        {
            showGUI = false;
        }
    }

    public LevelNames currentLevel
    {
        get { return _currentLevel; }
        set { _currentLevel = value; }
    }

    protected void Init()
    {
        if (this != instance)
        {
            Destroy(gameObject);
            return;
        }

        // Prevents a second Init on the same object from repeating setup. When the instance getter
        // instantiates the loader, Awake runs Init during Instantiate, and the getter then calls
        // Init again.
        if (!_wasSetup)
        {
            _wasSetup = true;
            ProgressionController.get.LoadGame();
            DontDestroyOnLoad(gameObject);
            // Called directly so that the scene the loader starts in gets the same per-level setup
            // as scenes loaded later.
            OnLevelWasLoaded();
        }
    }

    protected void OnLevelWasLoaded()
    {
        SaveController.instance.Touch();
        AchievementsController.instance.Touch();

        if (this != instance)
        {
            Destroy(gameObject);
            return;
        }

        switch (currentLevel)
        {
        case LevelNames.City:
            ProgressionController.get.Setup(); // Setup selling to city, if chapter has ended
            City_GameController.instance.Init();
            break;

        case LevelNames.Crafting:
            break;

        case LevelNames.ChapterIntro:
            break;

        case LevelNames.EraSelect:
            break;

        case LevelNames.MainMenu:
            break;


        case LevelNames.RecipeSelection:
            TechnologyGUI.instance.SetupTechnologyGUI();
            break;
        }

        TutorialController.instance.Poke();
    }

    public void LoadLevel(LevelNames level)
    {
        // Teardown reads currentLevel before it is overwritten, so it cleans up the scene being
        // left, not the one being loaded.
        CleanupScene();

        currentLevel = level;

        showGUI = true;

        startLoadTime = Time.time;

        // The scene name must match the enum member name exactly; LevelNames.City loads the scene
        // "City".
        Application.LoadLevel(level.ToString());
    }

    protected void CleanupScene()
    {
        switch (currentLevel)
        {
        case LevelNames.City:
            City_GameController.instance.Cleanup();
            break;

        case LevelNames.Crafting:
            break;

        case LevelNames.ChapterIntro:
            break;

        case LevelNames.EraSelect:
            break;

        case LevelNames.MainMenu:
            break;

        case LevelNames.RecipeSelection:
            TechnologyGUI.instance.UnSubscribeToEvents();
            break;
        }

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

}
