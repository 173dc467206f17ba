/*
 * Static tuning values shared across the game, plus lookup methods that return per-material limits
 * and adjustment rates for pressure, temperature and time. Each lookup switches on the material
 * type and falls back to a default. In every method the Undefined case returns the same value as
 * the default, so only the explicitly listed types differ. The fields are not readonly, so any
 * code can change them at runtime and every reader sees the new value.
 */
using UnityEngine;

public static class Globals
{
    public static TechnologyEra endGameEra = TechnologyEra.Modern;
    public static int startingFunds = 1000;
    public static float sellOnPercentage = 0.5f;
    public static int universalMaxTemperature = 10000;
    public static int universalMinTemperature = -100;
    public static float universalMaxPressure = 10f;
    public static float universalMinPressure = 0;
    public static int universalMaxIon = 10;
    public static int universalMinIon = 0;

    public static float downThrottleFactor = 3f;

    public static int pressureToolResetValue = 1;
    public static int pressureMin = 0;

    public static int ionToolResetValue = 1;
    public static int ionMin = 0;
    public static int ionMax = 10;
    public static float ionAdjustRate = 1f;
    public static float ionAdjustRateChange = 0.2f;

    public static int temperatureToolResetValue = 23;

    public static int timeMax = 5000;

    public static float temperatureLowParticles = 20f;
    public static float temperatureHighParticles = 30f;
    public static float pressureLowParticles = 0.8f;
    public static float pressureHighParticles = 1.2f;
    public static float ionLowParticles = 0.5f;
    public static float ionHighParticles = 5f;

    public static int buildingStartingSustainability = 80;
    public static int buildingLowSustainability = 30;
    public static int buildingHighSustainability = 70;
    public static int buildingStartingHappiness = 50;
    public static float environmentFadingSpeed = 0.7f;

    /// <summary>
    /// BaseTechnology compares these against the absolute value of a modifier: 40 or more rates
    /// Three, 20 to 39 rates Two, 1 to 19 rates One and 0 rates None. Keep the high cutoff above
    /// the medium one, or the Two band disappears.
    /// </summary>
    public static int variableRatingHighCutoff = 40;
    public static int variableRatingMediumCutoff = 20;

    public static float tutorialShowDelayTime = 1.0f;
    public static float tutorialFadeInTime = 0.6f;

    public static string ChapterIdentifier = "ChapterIdentifier";
    public static string EndingIdentifier = "ShowEnding";

    /// <summary>
    /// Only the two water desalination types get the higher pressure cap, 80 instead of 10. Every
    /// other type, Undefined included, gets 10.
    /// </summary>
    public static int GetPressureMaxValue(BaseMaterialType technology)
    {
        switch (technology)
        {
            case BaseMaterialType.Undefined: return 10;
            case BaseMaterialType.WaterDesalination_1: return 80;
            case BaseMaterialType.WaterDesalination_2: return 80;
            default: return 10;
        }
    }

    /// <summary>
    /// Uses the same split as GetPressureMaxValue: 5 for the two desalination types and 0.2 for
    /// everything else.
    /// </summary>
    public static float GetPressureAdjustRate(BaseMaterialType technology)
    {
        switch (technology)
        {
            case BaseMaterialType.Undefined: return 0.2f;
            case BaseMaterialType.WaterDesalination_1: return 5f;
            case BaseMaterialType.WaterDesalination_2: return 5f;
            default: return 0.2f;
        }
    }

    /// <summary>
    /// Returns exactly the same numbers as GetPressureAdjustRate for every type.
    /// </summary>
    public static float GetPressureAdjustRateChange(BaseMaterialType technology)
    {
        switch (technology)
        {
            case BaseMaterialType.Undefined: return 0.2f;
            case BaseMaterialType.WaterDesalination_1: return 5f;
            case BaseMaterialType.WaterDesalination_2: return 5f;
            default: return 0.2f;
        }
    }

    /// <summary>
    /// Listed types get their own temperature cap. Any type not listed falls through to 200, so a
    /// newly added material type gets 200 until a case is added here.
    /// </summary>
    public static int GetTemperatureMaxValue(BaseMaterialType technology)
    {
        switch (technology)
        {
            case BaseMaterialType.Undefined: return 200;
            case BaseMaterialType.Brick_1: return 1200;
            case BaseMaterialType.Brick_2: return 1200;
            case BaseMaterialType.SemiConductor_1: return 1500;
            case BaseMaterialType.Glass_1: return 2000;
            case BaseMaterialType.Glass_2: return 2000;
            case BaseMaterialType.Glass_3: return 2000;
            case BaseMaterialType.Steel_1: return 1800;
            case BaseMaterialType.Steel_2: return 1800;
            case BaseMaterialType.Steel_3: return 1800;
            case BaseMaterialType.PhotoReductionOfCO2_2: return 600;
            case BaseMaterialType.PhotoReductionOfCO2_3: return 600;
            case BaseMaterialType.CarbonNanoTubes_1: return 800;
            case BaseMaterialType.CarbonNanoTubes_2: return 600;
            case BaseMaterialType.LabOnAChip_1: return 1200;
            case BaseMaterialType.LabOnAChip_2: return 500;

            default: return 200;
        }
    }

    /// <summary>
    /// Every input returns -100 here. The temperature rate, rate change and both time methods below
    /// likewise return 200, 50, 10 and 10 for every type.
    /// </summary>
    public static int GetTemperatureMinValue(BaseMaterialType technology)
    {
        switch (technology)
        {
            case BaseMaterialType.Undefined: return -100;
            default: return -100;
        }
    }

    public static float GetTemperatureAdjustRate(BaseMaterialType technology)
    {
        switch (technology)
        {
            case BaseMaterialType.Undefined: return 200f;
            default: return 200f; 
        }
    }

    public static float GetTemperatureAdjustRateChange(BaseMaterialType technology)
    {
        switch (technology)
        {
            case BaseMaterialType.Undefined: return 50f;
            default: return 50f;
        }
    }

    public static float GetTimeAdjustRate(BaseMaterialType technology)
    {
        switch (technology)
        {
            case BaseMaterialType.Undefined: return 10f;
            default: return 10f;
        }
    }

    public static float GetTimeAdjustRateChange(BaseMaterialType technology)
    {
        switch (technology)
        {
            case BaseMaterialType.Undefined: return 10f;
            default: return 10f;
        }
    }
}
