using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent audio singleton that owns every music, effect and range-tool AudioSource as
/// components on its own GameObject, so one object survives scene loads and keeps playing.
/// </summary>
public class Sounds : MonoBehaviour
{
	// this activates different background music at different parts of the game.
	public AudioClip mainMenuAndEraSelectMusic;
	public AudioClip introMusic;
	public AudioClip materialArchiveAndCityMusic;
	public AudioClip materialArchiveAndCityMusic2;
	public AudioClip craftingMusic;
	public AudioClip craftingMusic2;
	
	private float mainMenuAndEraSelectTargetVolume;
	private float introTargetVolume;
	private float materialArchiveAndCityTargetVolume;
	private float craftingTargetVolume;
	
	// when the player clicks the buttons, these clips activate.
	public AudioClip buttonClick;
	public AudioClip constructButtonClick;
	public AudioClip popupOpening;
	public AudioClip startDragging;
	public AudioClip stopDragging;
	public AudioClip craftedGarbageSound;
	public AudioClip purchasedItemSound;
	public AudioClip stepCompletedSound;
	public AudioClip techCompletedSound;
	public AudioClip grantedTechnologySound;
	public AudioClip newOrUpgradedBuildingSound;
	public AudioClip newEraSound;
	public AudioClip finishedGameSound;
	
	// sound will play when player is dragging the range/precision tools.
	public AudioClip temperatureHighLoop;
	public AudioClip temperatureLowLoop;
	public AudioClip pressureHighLoop;
	public AudioClip pressureLowLoop;
	
	// audio sources for the different scenes
	private AudioSource mainMenuAndEraSelectSource;
	private AudioSource introSource;
	private AudioSource materialArchiveAndCitySource;
	private AudioSource materialArchiveAndCitySource2;
	private AudioSource craftingSource;
	private AudioSource craftingSource2;
	private AudioSource fxSource;
	private AudioSource oneShotToolSource;
	private AudioSource temperatureRangeSource;
	private AudioSource pressureRangeSource;
	private CraftingController _controller;

	public float backgroundMusicVolume = 0.05f;
	public float fxVolume = 1f;
	public float rangeToolVolume = 1f;

	List<AudioSource> backgroundSources = new List<AudioSource>();
	float fadeSpeed = 1f;
	
	// static singleton property
	private static Sounds instance = null;
	/// <summary>
	/// Lazy accessor: if no instance has woken yet, it instantiates the prefab from Resources.
	/// </summary>
	public static Sounds get
	{
		get
		{
			if(instance == null)
			{
				instance = Instantiate(Resources.Load("Stimulate/Instantiated/Sounds", typeof(Sounds))) as Sounds;
				instance.Init();
			}
			return instance;
		}
	}
	
	void Awake()
	{
		// A second copy, for example from a scene that also contains this prefab, removes itself
		// so only one set of sources plays music.
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			enabled = false;
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(this);
			Init();
		}
	}
	
	void Init()
	{	
		// don't destroy this object when we load a new level
		DontDestroyOnLoad(gameObject);

		// initialize the audio sources based on the loaded level
		this.OnLevelWasLoaded();
		
		// set up the source for all button FX
		this.SetupFxSource();
		
		// These must exist before Update runs in the Crafting scene, since Update reads their
		// isPlaying without a null check.
		this.SetupRangeToolSources();
	}
	
	CraftingController controller
	{
		get
		{
			if(_controller == null)
			{
				// Cached per scene and cleared on each load, because the CraftingController object
				// belongs to the Crafting scene and is destroyed when it unloads.
				_controller = GameObject.Find("CraftingController").GetComponent<CraftingController>();
			}
			return _controller;
		}
		set
		{
			_controller = value;
		}
	}
	
	void Update()
	{
		// if we're in the Crafting scene, check which precision/range tool is being used
		if(Application.loadedLevelName == "Crafting")
		{
			// temperature
			if(controller.temperatureHigh)
			{
				// turn on the correct sound clip
				if(temperatureRangeSource.isPlaying == false && temperatureHighLoop != null)
				{
					temperatureRangeSource.clip = temperatureHighLoop;
					temperatureRangeSource.Play();
				}
			}
			else if(controller.temperatureLow)
			{
				// turn on the correct sound clip
				if(temperatureRangeSource.isPlaying == false && temperatureLowLoop != null)
				{
					temperatureRangeSource.clip = temperatureLowLoop;
					temperatureRangeSource.Play();
				}
			}
			else
			{
				// turn off the clip if needed
				if(temperatureRangeSource.isPlaying)
				{
					temperatureRangeSource.Stop();
					// Clearing the clip lets the isPlaying check pick the right loop the next time
					// the tool is used.
					temperatureRangeSource.clip = null;
				}
			}
			
			// pressure
			if(controller.pressureHigh)
			{
				// turn on the correct sound clip
				if(pressureRangeSource.isPlaying == false && pressureHighLoop != null)
				{
					pressureRangeSource.clip = pressureHighLoop;
					pressureRangeSource.Play();
				}
			}
			else if(controller.pressureLow)
			{
				// turn on the correct sound clip
				if(pressureRangeSource.isPlaying == false && pressureLowLoop != null)
				{
					pressureRangeSource.clip = pressureLowLoop;
					pressureRangeSource.Play();
				}
			}
			else
			{
				// turn off the clip if needed
				if(pressureRangeSource.isPlaying)
				{
					pressureRangeSource.Stop();
					pressureRangeSource.clip = null;
				}
			}
		}
		
		// Fading runs every frame in every scene, so a cross-fade keeps going across scene
		// changes.
		this.FadeVolumes();
	}
	
	/// <summary>
	/// Moves each music source toward its target by fadeSpeed per second, clamped to
	/// backgroundMusicVolume. Example: fadeSpeed 1 at 60 fps adds about 0.0167 per frame, so with
	/// the 0.05 cap a fade-in takes about 3 frames.
	/// </summary>
	void FadeVolumes()
	{
		if(mainMenuAndEraSelectSource != null && mainMenuAndEraSelectSource.volume != mainMenuAndEraSelectTargetVolume)
		{
			if(mainMenuAndEraSelectSource.volume < mainMenuAndEraSelectTargetVolume)
			{
				// A target of 1 is never reached because the clamp caps volume at
				// backgroundMusicVolume, so the branch still runs every frame and simply holds the
				// cap.
				mainMenuAndEraSelectSource.volume = Mathf.Clamp(mainMenuAndEraSelectSource.volume + fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
			else if(mainMenuAndEraSelectSource.volume > mainMenuAndEraSelectTargetVolume)
			{
				mainMenuAndEraSelectSource.volume = Mathf.Clamp(mainMenuAndEraSelectSource.volume - fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
		}
		
		if(introSource != null && introSource.volume != introTargetVolume)
		{
			if(introSource.volume < introTargetVolume)
			{
				introSource.volume = Mathf.Clamp(introSource.volume + fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
			else if(introSource.volume > introTargetVolume)
			{
				introSource.volume = Mathf.Clamp(introSource.volume - fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
		}
		
		if(materialArchiveAndCitySource != null && materialArchiveAndCitySource.volume != materialArchiveAndCityTargetVolume)
		{
			if(materialArchiveAndCitySource.volume < materialArchiveAndCityTargetVolume)
			{
				materialArchiveAndCitySource.volume = Mathf.Clamp(materialArchiveAndCitySource.volume + fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
			else if(materialArchiveAndCitySource.volume > materialArchiveAndCityTargetVolume)
			{
				materialArchiveAndCitySource.volume = Mathf.Clamp(materialArchiveAndCitySource.volume - fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
		}
		
		// also fade the second source for the material archive & city music
		if(materialArchiveAndCitySource2 != null && materialArchiveAndCitySource2.volume != materialArchiveAndCityTargetVolume)
		{
			if(materialArchiveAndCitySource2.volume < materialArchiveAndCityTargetVolume)
			{
				materialArchiveAndCitySource2.volume = Mathf.Clamp(materialArchiveAndCitySource2.volume + fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
			else if(materialArchiveAndCitySource2.volume > materialArchiveAndCityTargetVolume)
			{
				materialArchiveAndCitySource2.volume = Mathf.Clamp(materialArchiveAndCitySource2.volume - fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
		}
		
		if(craftingSource != null && craftingSource.volume != craftingTargetVolume)
		{
			if(craftingSource.volume < craftingTargetVolume)
			{
				craftingSource.volume = Mathf.Clamp(craftingSource.volume + fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
			else if(craftingSource.volume > craftingTargetVolume)
			{
				craftingSource.volume = Mathf.Clamp(craftingSource.volume - fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
		}
		
		// also fade the second source for the crafting music
		if(craftingSource2 != null && craftingSource2.volume != craftingTargetVolume)
		{
			if(craftingSource2.volume < craftingTargetVolume)
			{
				craftingSource2.volume = Mathf.Clamp(craftingSource2.volume + fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
			else if(craftingSource2.volume > craftingTargetVolume)
			{
				craftingSource2.volume = Mathf.Clamp(craftingSource2.volume - fadeSpeed * Time.deltaTime, 0f, backgroundMusicVolume);
			}
		}
	}
	
	// fires when a new scene is loaded
	void OnLevelWasLoaded()
	{
		// clear the crafting controller
		controller = null;
		
		if(Application.loadedLevelName == "MainMenu" || Application.loadedLevelName == "EraSelect")
		{
			// main menu and era select music
			this.SetupSource(ref mainMenuAndEraSelectSource, mainMenuAndEraSelectMusic);
			// On the first call from Init these sources do not exist yet, hence the null check.
			if(temperatureRangeSource != null && pressureRangeSource != null)
			{
				// Range loops are muted outside Crafting instead of stopped, so a loop playing
				// during a scene change goes silent.
				temperatureRangeSource.volume = pressureRangeSource.volume = 0f;
			}
			
			// activate this music
			mainMenuAndEraSelectTargetVolume = 1f;
			introTargetVolume = 0f;
			materialArchiveAndCityTargetVolume = 0f;
			craftingTargetVolume = 0f;
		}
		else if(Application.loadedLevelName == "RecipeSelection" || Application.loadedLevelName == "City")
		{
			// material archive and city music
			this.SetupSource(ref materialArchiveAndCitySource, materialArchiveAndCityMusic);
			this.SetupSource(ref materialArchiveAndCitySource2, materialArchiveAndCityMusic2);
			if(temperatureRangeSource != null && pressureRangeSource != null)
			{
				temperatureRangeSource.volume = pressureRangeSource.volume = 0f;
			}
			
			// activate this music
			mainMenuAndEraSelectTargetVolume = 0f;
			introTargetVolume = 0f;
			materialArchiveAndCityTargetVolume = 1f;
			craftingTargetVolume = 0f;
		}
		else if(Application.loadedLevelName == "ChapterIntro")
		{
			// intro music
			this.SetupSource(ref introSource, introMusic);
			if(temperatureRangeSource != null && pressureRangeSource != null)
			{
				temperatureRangeSource.volume = pressureRangeSource.volume = 0f;
			}
			
			// activate this music
			mainMenuAndEraSelectTargetVolume = 0f;
			introTargetVolume = 1f;
			materialArchiveAndCityTargetVolume = 0f;
			craftingTargetVolume = 0f;
		}
		else if(Application.loadedLevelName == "Crafting")
		{
			this.SetupSource(ref craftingSource, craftingMusic);
			this.SetupSource(ref craftingSource2, craftingMusic2);
			if(temperatureRangeSource != null && pressureRangeSource != null)
			{
				// Crafting is the only scene that restores the range tool volume.
				temperatureRangeSource.volume = pressureRangeSource.volume = rangeToolVolume;
			}
			
			// activate this music
			mainMenuAndEraSelectTargetVolume = 0f;
			introTargetVolume = 0f;
			materialArchiveAndCityTargetVolume = 0f;
			craftingTargetVolume = 1f;
		}
	}
	
	// what to do when we need to set up the sources for our scene
	void SetupSource(ref AudioSource source, AudioClip clip)
	{
		// set up the music
		if(source == null)
		{
			// A source is created once per music slot and left looping at its volume, so returning
			// to a scene fades its music back in without restarting it.
			source = gameObject.AddComponent<AudioSource>(); 
			// Starts at full music volume rather than 0, so a new scene's music is heard at once
			// and is not faded in.
			source.volume = backgroundMusicVolume;
			source.loop = true;
			
			source.clip = clip;
			source.Play();
			
			backgroundSources.Add(source);
		}
	}

	// set up the sources for fx and tool sounds
	void SetupFxSource()
	{
		if(fxSource == null)
		{
			fxSource = gameObject.AddComponent<AudioSource>(); 
			fxSource.volume = fxVolume;
			fxSource.loop = false;
		}
		
		if(oneShotToolSource == null)
		{
			oneShotToolSource = gameObject.AddComponent<AudioSource>(); 
			oneShotToolSource.volume = fxVolume;
			oneShotToolSource.loop = false;
		}
	}
	
	// set up our range tool sources
	void SetupRangeToolSources()
	{
		if(temperatureRangeSource == null)
		{
			temperatureRangeSource = gameObject.AddComponent<AudioSource>(); 
			temperatureRangeSource.volume = rangeToolVolume;
			temperatureRangeSource.loop = false;
		}
		
		if(pressureRangeSource == null)
		{
			pressureRangeSource = gameObject.AddComponent<AudioSource>(); 
			pressureRangeSource.volume = rangeToolVolume;
			pressureRangeSource.loop = false;
		}
	}
	
	/*
	 * FX sound player functions	
	 */
	
	// when the user is pressing a button in the GUI
	public void PlayButtonClick()
	{
		if(buttonClick != null)
		{
			fxSource.PlayOneShot(buttonClick);
		}
	}
	
	// when the user is pressing a construction button in the GUI
	public void PlayConstructButtonClick()
	{
		if(constructButtonClick != null)
		{
			fxSource.PlayOneShot(constructButtonClick);
		}
	}
		
	public void PlayPopupOpening()
	{
		if(popupOpening != null)
		{
			fxSource.PlayOneShot(popupOpening);
		}
	}
	
	// play the start of dragging sfx
	public void PlayStartDragging()
	{
		if(startDragging != null)
		{
			fxSource.PlayOneShot(startDragging);
		}
	}
	
	// play the end of dragging sfx
	public void PlayStopDragging()
	{
		if(stopDragging != null)
		{
			fxSource.PlayOneShot(stopDragging);
		}
	}
	
	// play the purchase sfx
	public void PlayPurchaseSound()
	{
		if(purchasedItemSound != null)
		{
			fxSource.PlayOneShot(purchasedItemSound);
		}
	}
	
	// play the sfx for completing any particular step
	public void PlayStepCompleteSound()
	{
		// Skipped while a precision tool one-shot is playing so the two sounds do not overlap.
		if(stepCompletedSound != null && oneShotToolSource.isPlaying == false)
		{
			fxSource.PlayOneShot(stepCompletedSound);
		}
	}
	
	// play the sfx for completing a technology step
	public void TechCompleteSound()
	{
		if(techCompletedSound != null && oneShotToolSource.isPlaying == false)
		{
			fxSource.PlayOneShot(techCompletedSound);
		}
	}
	
	// when they make a crafted garbage technology or trash a technology
	public void CraftedGarbageSound()
	{
		// play the bad technology completion sound
		if(craftedGarbageSound != null)
		{
			fxSource.PlayOneShot(craftedGarbageSound);
		}
	}
	
	// play the sfx we get when we're granted a new technology
	public void PlayGrantedTechnologySound()
	{
		if(grantedTechnologySound != null)
		{
			fxSource.PlayOneShot(grantedTechnologySound);
		}
	}
	
	// when a user builds or upgrades a building
	public void PlayNewOrUpgradedBuildingSound()
	{
		if(newOrUpgradedBuildingSound != null)
		{
			fxSource.PlayOneShot(newOrUpgradedBuildingSound);
		}
	}
	
	// play the sfx for buying a new era upgrade
	public void PlayNewEraSound()
	{
		if(newEraSound != null)
		{
			fxSource.PlayOneShot(newEraSound);
		}
	}
	
	public void PlayFinishedGameSound()
	{
		if(finishedGameSound != null)
		{
			fxSource.PlayOneShot(finishedGameSound);
		}
	}
	
	// play the sfx for one of our precision tools
	public void PlayOneShotToolSound(AudioClip oneShotClip)
	{
		// set the source clip to our chosen clip
		oneShotToolSource.clip = oneShotClip;
		oneShotToolSource.loop = false;
		oneShotToolSource.Play();
	}
	
	/// <summary>
	/// Any earlier tool-sound coroutine is stopped first so only one loop watches the input;
	/// StopAllCoroutines ends every coroutine on this component.
	/// </summary>
	public void PlayToolSound(AudioClip oneShotClip, AudioClip loopClip)
	{
		StopAllCoroutines();
		StartCoroutine(DoPlayToolSound(oneShotClip, loopClip));
	}
	
	IEnumerator DoPlayToolSound(AudioClip oneShotClip, AudioClip loopClip)
	{
		if(oneShotClip != null)
		{
			fxSource.PlayOneShot(oneShotClip);
		}
		
		// check if they're pressing it
		bool pressing = Input.touchCount > 0 || Input.GetMouseButton(0);
		
		if(pressing && loopClip != null)
		{
			fxSource.loop = true;
			fxSource.clip = loopClip;
			fxSource.Play();
		}
		
		// Waits one frame at a time until every touch and the mouse button are released.
		while(pressing)
		{
			pressing = Input.touchCount > 0 || Input.GetMouseButton(0);
			yield return 0;
		}
		
		// stop playing the tool source
		if(fxSource.loop)
		{
			fxSource.Stop();
		}
		fxSource.loop = false;
		
		yield return 0;
	}
}
