/*
 * Drives the city screen's popups and feedback. On Start it plays a one-time "+N" stars animation
 * if a positive count was stored in PlayerPrefs, and it caches the speech bubble widgets found at
 * that moment. Public methods fill and show the technology info popup, choose the next scene after
 * an era ends, and play the same pop-in animation for money changes. They also build the
 * achievements grid on first opening, switch between that grid and a single achievement view, and
 * forward drag start and stop of crafted technologies to every cached speech bubble widget.
 */
using UnityEngine;
using System.Collections;

public class CityGUI : MonoBehaviour {

    public GameObject technologyInfoPanel;
    public GameObject endEraPanel;
    public GameObject starsFeedbackObject;
    public GameObject moneyFeedbackObject;
    
    /// <summary>
    /// Starts as an empty array so the drag forwarding loops do nothing if they are called before
    /// Start fills it.
    /// </summary>
    private SpeechBubbleWidget[] allSpeechWidgets = new SpeechBubbleWidget[0];

    public GameObject achievementsPanelObject;
    public GameObject achievementsOverviewObject;
    public GameObject achievementOverviewObject;
    public GameObject achievementButtonPrefab;
    public UIGrid achievementsOverviewGrid;
    /// <summary>
    /// Set the first time the achievements panel opens, so the grid of buttons is built once per
    /// CityGUI instance and reused afterwards.
    /// </summary>
    private bool spawnedAchievements;

	// Use this for initialization
	void Start () {
        int storedStars = 0;
        // show stars 
        if (PlayerPrefs.HasKey("StarsFeedback")) {
            storedStars = PlayerPrefs.GetInt("StarsFeedback");
        }
        // Only a positive count plays the animation. Deleting the key afterwards makes the
        // feedback show once; a zero or negative stored value leaves the key in place.
        if (storedStars > 0) {
            StartCoroutine(ShowStarsFeedback(storedStars));
            PlayerPrefs.DeleteKey("StarsFeedback");
        }

        // The array is a snapshot taken at Start, so widgets created later never receive drag
        // notifications.
        allSpeechWidgets = GameObject.FindObjectsOfType<SpeechBubbleWidget>();
	}
	
    #region TechInfoPanel
	/// <summary>
	/// Fills the name, icon and description from the material that matches the technology's type.
	/// The modifier's sign picks a plus or minus icon, and the rating decides how many of the three
	/// Eco icons show that icon.
	/// </summary>
	public void ShowTechnologyInfoPopup(BaseTechnology technology) {
        technologyInfoPanel.SetActive(true);

        // Get material
        BaseMaterial material = MaterialsController.get.GetMaterial(technology.type);

        technologyInfoPanel.transform.FindChild("PopupBackground/ItemName").gameObject.GetComponent<UILabel>().text = material.localizedName;
        technologyInfoPanel.transform.FindChild("PopupBackground/ItemImage").gameObject.GetComponent<UISprite>().spriteName = material.iconName;
        technologyInfoPanel.transform.FindChild("PopupBackground/ItemDescription").gameObject.GetComponent<UILabel>().text = material.description;
        

        VariableRating rating = technology.sustainabilityRating; 
        // A modifier of exactly zero counts as positive and gets the plus icon.
        string spriteName = technology.sustainabilityModifier >= 0 ? "INTERFACE_plus" : "INTERFACE_minus";
        UISprite[] sprites = new UISprite[3];
        sprites[0] = technologyInfoPanel.transform.FindChild("PopupBackground/SustainabilityBackground/Eco_1").gameObject.GetComponent<UISprite>();
        sprites[1] = technologyInfoPanel.transform.FindChild("PopupBackground/SustainabilityBackground/Eco_2").gameObject.GetComponent<UISprite>();
        sprites[2] = technologyInfoPanel.transform.FindChild("PopupBackground/SustainabilityBackground/Eco_3").gameObject.GetComponent<UISprite>();

        SetVariableRating(rating, spriteName, sprites);
	}

    public void HideTechnologyInfoPopup() {
        technologyInfoPanel.SetActive(false);
    }

    /// <summary>
    /// Three shows all icons, Two shows the first two, One shows the first, and any other rating
    /// hides all three. For example, Two with a modifier of -1 gives Eco_1 and Eco_2 a minus icon
    /// at alpha 1 and Eco_3 alpha 0.
    /// </summary>
    private void SetVariableRating(VariableRating rating, string spriteName, UISprite[] sprites) {
        if (rating == VariableRating.Three) {
            SetSprite(ref sprites[0], true, spriteName);
            SetSprite(ref sprites[1], true, spriteName);
            SetSprite(ref sprites[2], true, spriteName);
        } else if (rating == VariableRating.Two) {
            SetSprite(ref sprites[0], true, spriteName);
            SetSprite(ref sprites[1], true, spriteName);
            SetSprite(ref sprites[2], false, spriteName);
        } else if (rating == VariableRating.One) {
            SetSprite(ref sprites[0], true, spriteName);
            SetSprite(ref sprites[1], false, spriteName);
            SetSprite(ref sprites[2], false, spriteName);
        } else {
            SetSprite(ref sprites[0], false, spriteName);
            SetSprite(ref sprites[1], false, spriteName);
            SetSprite(ref sprites[2], false, spriteName);
        }

    }

    private void SetSprite(ref UISprite sprite, bool visible, string spriteName) {
        // Hiding is done with alpha 0 rather than deactivating the object, and hidden icons still
        // receive the sprite name.
        sprite.alpha = visible ? 1 : 0;
        sprite.spriteName = spriteName;
    }
    #endregion

    #region EndEraPanel
    public void ContinueFromEndEraPopup() {
        endEraPanel.SetActive(false);

        // The era must be read before ClearCurrentEra runs. Finishing FarFuture sets the ending
        // flag and goes to ChapterIntro; every other era returns to EraSelect.
        if (SaveController.instance.GetCurrentEra() == TechnologyEra.FarFuture) {
            PlayerPrefs.SetInt(Globals.EndingIdentifier, 1);
            SaveController.instance.ClearCurrentEra();
            LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.ChapterIntro);
        }
        else {
            SaveController.instance.ClearCurrentEra();
            LevelLoader.instance.LoadLevel(LevelLoader.LevelNames.EraSelect);
        }
    }
    #endregion

    #region StarsFeedback
    /// <summary>
    /// Timeline: scale 0 to 1.4 in 0.2 s, back to 1 in 0.2 s, hold 0.9 s, up to 1.4 in 0.2 s, down
    /// to 0 in 0.2 s, then deactivate. That is about 1.5 s plus frame rounding.
    /// </summary>
    IEnumerator ShowStarsFeedback(int count) {
        float scaleUpTime = 0.2f;
        float bounceScaleTime = 0.2f;
        float persistTime = 0.9f;
        float startScale = 0.0f;
        float mediumScale = 1.0f;
        float largeScale = 1.4f;

        // The scale is set to zero before activation so the label never appears at full size for a
        // frame.
        SetStarsFeedbackObjectScale(startScale);

        // should be +X, where X is count
        starsFeedbackObject.SetActive(true);
        // A count of 3 displays "+ 3".
        starsFeedbackObject.transform.FindChild("Label").GetComponent<UILabel>().text = "+ " + count.ToString();

        yield return StartCoroutine(DoLerp(startScale, largeScale, scaleUpTime));
        yield return StartCoroutine(DoLerp(largeScale, mediumScale, bounceScaleTime));
        SetStarsFeedbackObjectScale(mediumScale);
        yield return new WaitForSeconds(persistTime);
        yield return StartCoroutine(DoLerp(mediumScale, largeScale, bounceScaleTime));
        yield return StartCoroutine(DoLerp(largeScale, startScale, bounceScaleTime));

        starsFeedbackObject.SetActive(false);
    }

    /// <summary>
    /// Samples the elapsed time once per frame. Mathf.Lerp clamps its fraction to 0..1, so a last
    /// frame that overshoots still lands on the end value, and the final assignment guarantees it
    /// exactly. For example, going from 0 to 1.4 over 0.2 s with 0.1 s elapsed gives 0.7. Because
    /// it uses Time.time, it follows the game's time scale.
    /// </summary>
    IEnumerator DoLerp(float start, float end, float time) {
        float startTime = Time.time;
        SetStarsFeedbackObjectScale(start);

        float elapsed;
        do {
            elapsed = Time.time - startTime;
            float scale = Mathf.Lerp(start, end, elapsed / time);
            SetStarsFeedbackObjectScale(scale);
            yield return 0;
        } while (elapsed < time);
        SetStarsFeedbackObjectScale(end);
    }

    private void SetStarsFeedbackObjectScale(float scale) {
        starsFeedbackObject.transform.localScale = Vector3.one * scale;
    }
    #endregion

    #region MoneyFeedback
    /// <summary>
    /// Each call starts its own coroutine on this component.
    /// </summary>
    public void ShowFundsFeedback(int count) {
        StartCoroutine(ShowMoneyFeedback(count));
    }

    IEnumerator ShowMoneyFeedback(int count) {
        float scaleUpTime = 0.2f;
        float bounceScaleTime = 0.2f;
        float persistTime = 0.9f;
        float startScale = 0.0f;
        float mediumScale = 1.0f;
        float largeScale = 1.4f;

        SetMoneyFeedbackObjectScale(startScale);

        // should be +X, where X is count
        moneyFeedbackObject.SetActive(true);
        // -7 shows "- 7", 12 shows "+ 12" and 0 shows "0" with no sign, since the number itself is
        // always shown as its absolute value.
        string leading = string.Empty;
        if (count < 0)
            leading = "- ";
        if (count > 0)
            leading = "+ ";

        moneyFeedbackObject.transform.FindChild("Label").GetComponent<UILabel>().text = leading + Mathf.Abs(count).ToString();

        yield return StartCoroutine(DoMoneyLerp(startScale, largeScale, scaleUpTime));
        yield return StartCoroutine(DoMoneyLerp(largeScale, mediumScale, bounceScaleTime));
        SetMoneyFeedbackObjectScale(mediumScale);
        yield return new WaitForSeconds(persistTime);
        yield return StartCoroutine(DoMoneyLerp(mediumScale, largeScale, bounceScaleTime));
        yield return StartCoroutine(DoMoneyLerp(largeScale, startScale, bounceScaleTime));

        moneyFeedbackObject.SetActive(false);
    }

    /// <summary>
    /// Same frame-by-frame scaling as DoLerp, but applied to the money feedback object.
    /// </summary>
    IEnumerator DoMoneyLerp(float start, float end, float time) {
        float startTime = Time.time;
        SetMoneyFeedbackObjectScale(start);

        float elapsed;
        do {
            elapsed = Time.time - startTime;
            float scale = Mathf.Lerp(start, end, elapsed / time);
            SetMoneyFeedbackObjectScale(scale);
            yield return 0;
        } while (elapsed < time);
        SetMoneyFeedbackObjectScale(end);
    }

    private void SetMoneyFeedbackObjectScale(float scale) {
        moneyFeedbackObject.transform.localScale = Vector3.one * scale;
    }
    #endregion

    public void ShowAchievementsPanel()
    {
        achievementsPanelObject.SetActive(true);
        achievementOverviewObject.SetActive(false);
        achievementsOverviewObject.SetActive(true);
        // The flag is set before spawning, so the buttons are created only on the first opening.
        if (!spawnedAchievements)
        {
            spawnedAchievements = true;
            SpawnAchievements();
        }
    }
    public void HideAchievementsPanel()
    {
        achievementsPanelObject.SetActive(false);
    }

    /// <summary>
    /// Creates one button per achievement as a child of the grid and hands each button its data and
    /// this CityGUI. Reposition is called once, after all buttons are added.
    /// </summary>
    private void SpawnAchievements()
    {
        foreach (AchievementData data in AchievementsEditor.instance.achievements)
        {
            GameObject go = NGUITools.AddChild(achievementsOverviewGrid.gameObject, achievementButtonPrefab);
            AchievementButton achievementButton = go.GetComponent<AchievementButton>();
            achievementButton.Setup(data, this);
        }

        achievementsOverviewGrid.Reposition();
    }

    public void ShowSpecificAchievement(AchievementData data)
    {
        achievementsPanelObject.SetActive(true);
        achievementsOverviewObject.SetActive(false);
        achievementOverviewObject.SetActive(true);

        // The lock overlay is active exactly when the achievement is not unlocked; the texts and
        // picture are filled either way.
        bool hasUnlocked = AchievementsController.instance.HasUnlocked(data);

        achievementOverviewObject.transform.FindChild("LockedAchievementSprite").gameObject.SetActive(!hasUnlocked);

        achievementOverviewObject.transform.FindChild("Header").GetComponent<UILabel>().text = Local.STR[data.nameLookup];
        achievementOverviewObject.transform.FindChild("Text").GetComponent<UILabel>().text = Local.STR[data.descriptionLookup];
        achievementOverviewObject.transform.FindChild("AchievementSprite").GetComponent<UISprite>().spriteName = data.imageName;
        // A gain of 50 reads "+50".
        achievementOverviewObject.transform.FindChild("PointsLabel").GetComponent<UILabel>().text =  "+" + data.pointsGain.ToString();
    }

    /// <summary>
    /// While the single achievement view is active, this returns to the grid. Otherwise it hides
    /// the panel, then rewinds the fade tweens on BlackBackground and PopupBackground and the
    /// position tween on PopupBackground and plays them forward again.
    /// </summary>
    public void AchievementsReturnButton()
    {
        bool isOverview = achievementOverviewObject.activeSelf;
        if (isOverview)
        {
            ShowAchievementsPanel();
        }
        else {
            HideAchievementsPanel();
            TweenAlpha blackBackgroundFade = achievementsPanelObject.transform.FindChild("BlackBackground").GetComponent<TweenAlpha>();
            blackBackgroundFade.ResetToBeginning();
            blackBackgroundFade.PlayForward();

            TweenAlpha popupAlpha = achievementsPanelObject.transform.FindChild("PopupBackground").GetComponent<TweenAlpha>();
            popupAlpha.ResetToBeginning();
            popupAlpha.PlayForward();

            TweenPosition popupPosition = achievementsPanelObject.transform.FindChild("PopupBackground").GetComponent<TweenPosition>();
            popupPosition.ResetToBeginning();
            popupPosition.PlayForward();
        }
    }

    /// <summary>
    /// Forwards the technology being dragged to every widget cached in Start.
    /// </summary>
    public void StartDraggingCraftedTech(BaseTechnology tech) {
        foreach (SpeechBubbleWidget widget in allSpeechWidgets) {
            widget.StartDraggingTechnology(tech);
        }
    }

    public void StopDraggingCraftedTech() {
        foreach (SpeechBubbleWidget widget in allSpeechWidgets) {
            widget.StopDraggingTechnology();
        }
    }
}
