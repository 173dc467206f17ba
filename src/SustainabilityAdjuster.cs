/*
 * Cross-fades up to three sprite renderers to match the city's average sustainability. The value
 * comes from the BuildingController on the City_GameController object. Without a medium renderer
 * there are two bands, split at Globals.buildingLowSustainability. With one, values above
 * Globals.buildingHighSustainability mean high and values between the thresholds mean medium.
 * Start sets the alphas straight to the current band; each Update moves them toward it and writes
 * them onto the renderers' colours.
 */
using UnityEngine;

public class SustainabilityAdjuster : MonoBehaviour {

    public SpriteRenderer lowSustainabilityRenderer;
    public SpriteRenderer mediumSustainabilityRenderer;
    public SpriteRenderer highSustainabilityRenderer;

    private BuildingController _buildingController;
    private BuildingController buildingController
    {
        get
        {
            if (_buildingController == null)
            {
                _buildingController = GameObject.Find("City_GameController").GetComponent<BuildingController>();
            }
            return _buildingController;
        }
        set { _buildingController = value; }
    }

    private int averageSustainability
    {
        get { return buildingController.averageSustainability; }
    }

    private float lowAlpha = 0f;
    private float mediumAlpha = 0f;
    private float highAlpha = 0f;

    void Start()
    {
        // Boundaries: a value equal to the low threshold is not low, and a value equal to the high
        // threshold counts as medium.
        if (mediumSustainabilityRenderer == null)
        {
            if (averageSustainability < Globals.buildingLowSustainability)
            {
                lowAlpha = 1f;
                highAlpha = 0f;
            }
            else
            {
                lowAlpha = 0f;
                highAlpha = 1f;
            }
        }
        else
        {
            if (averageSustainability < Globals.buildingLowSustainability)
            {
                lowAlpha = 1f;
                mediumAlpha = highAlpha = 0f;
            }
            else if (averageSustainability > Globals.buildingHighSustainability)
            {
                lowAlpha = mediumAlpha = 0f;
                highAlpha = 1f;
            }
            else
            {
                lowAlpha = highAlpha = 0f;
                mediumAlpha = 1f;
            }
        }
    }

    void Update()
    {
        CheckSustainability();

        // Only alpha is replaced; each renderer keeps its own RGB. A missing renderer is skipped,
        // but its alpha is still tracked.
        if (lowSustainabilityRenderer != null)
        {
            lowSustainabilityRenderer.color = SetAlphaOnColor(lowSustainabilityRenderer.color, lowAlpha);
        }
        if (mediumSustainabilityRenderer != null)
        {
            mediumSustainabilityRenderer.color = SetAlphaOnColor(mediumSustainabilityRenderer.color, mediumAlpha);
        }
        if (highSustainabilityRenderer != null)
        {
            highSustainabilityRenderer.color = SetAlphaOnColor(highSustainabilityRenderer.color, highAlpha);
        }
    }

    /// <summary>
    /// Every frame the current band's alpha rises and the others fall, so a band change fades
    /// across instead of switching at once.
    /// </summary>
    private void CheckSustainability()
    {
        if (mediumSustainabilityRenderer == null)
        {
            if (averageSustainability < Globals.buildingLowSustainability)
            {
                IncreaseAlpha(ref lowAlpha);
                DecreaseAlpha(ref highAlpha);
            }
            else
            {
                DecreaseAlpha(ref lowAlpha);
                IncreaseAlpha(ref highAlpha);
            }
        }
        else
        {
            if (averageSustainability < Globals.buildingLowSustainability)
            {
                IncreaseAlpha(ref lowAlpha);
                DecreaseAlpha(ref mediumAlpha);
                DecreaseAlpha(ref highAlpha);
            }
            else if (averageSustainability > Globals.buildingHighSustainability)
            {
                DecreaseAlpha(ref lowAlpha);
                DecreaseAlpha(ref mediumAlpha);
                IncreaseAlpha(ref highAlpha);
            }
            else
            {
                DecreaseAlpha(ref lowAlpha);
                IncreaseAlpha(ref mediumAlpha);
                DecreaseAlpha(ref highAlpha);
            }
        }
    }

    private Color SetAlphaOnColor(Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    /// <summary>
    /// Moves alpha by environmentFadingSpeed per second, clamped to 0..1. At a speed of 0.5 and 60
    /// frames per second, each frame adds about 0.0083, and a full fade takes 2 seconds.
    /// </summary>
    private void IncreaseAlpha(ref float alpha)
    {
        float fadeSpeedInSec = Globals.environmentFadingSpeed;
        float fadeFactor = fadeSpeedInSec * Time.deltaTime;
        alpha = Mathf.Clamp01(alpha + fadeFactor);
    }

    private void DecreaseAlpha(ref float alpha)
    {
        float fadeSpeedInSec = Globals.environmentFadingSpeed;
        float fadeFactor = fadeSpeedInSec * Time.deltaTime;
        alpha = Mathf.Clamp01(alpha - fadeFactor);
    }
}
