/*
 * Places a speech bubble over a habitant in UI space and styles it by HabitantState. A world
 * position is converted into the UI camera's space, and each state sets visibility, object sprite
 * and scale.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Habitant_Speechbubble : EnvironmentObject
{
    public Sprite unknownSprite;
    public SpriteRenderer objectSprite;
    public Sprite smallSpeechBubbleSprite;
    public Sprite largeSpeecBubbleSprite;

    public void SetupSpeechBubbleGamePosition(Vector2 habitantWorldPosition)
    {
        //calculates the NGUI screen position of the citizen and display it above him
        Vector2 screenPos = MainCamera.instance.camera.WorldToScreenPoint(habitantWorldPosition);
        // Converts world to screen through the main camera, then screen to world through the UI
        // camera.
        Vector2 nguiPos = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
        SetupSpeechBubbleNGUIWorldPosition(nguiPos);
    }

    public void SetupSpeechBubbleNGUIWorldPosition(Vector2 nguiPosition)
    {
        transform.position = nguiPosition;
    }

    /// <summary>
    /// FadingOut has no case, so the bubble stays as it is. KnownDesire_Big doubles the scale and
    /// KnownDesire_Small sets it back to 1, so toggling between them resizes the bubble.
    /// </summary>
    public void SetSpeechBubbleState(HabitantState state)
    {
        switch (state)
        {
            case HabitantState.NoDesire:
                SetObjectSprite(null);
                SetSpeechBubbleVisibility(false);
                break;
            case HabitantState.UnknownDesire:
                // Shows the bubble; unknownSprite, set last, is the object sprite that remains.
                SetSpeechBubbleVisibility(true);
                SetObjectSprite(smallSpeechBubbleSprite);
                SetObjectSprite(unknownSprite);
                break;
            case HabitantState.KnownDesire_Big:
                SetObjectSprite(largeSpeecBubbleSprite);
                SetScale(2f);
                break;
            case HabitantState.KnownDesire_Small:
                SetObjectSprite(smallSpeechBubbleSprite);
                SetScale(1f);
                break;
        }
    }

    public void SetSpeechBubbleVisibility(bool visible)
    {
        // Switches both the base environment object state and the object sprite's renderer, so the
        // bubble and its icon appear and disappear together.
        SetEnvironmentObjectState(visible);
        
        objectSprite.enabled = visible;
    }

    public void SetObjectSprite(Sprite sprite)
    {
        objectSprite.sprite = sprite;
    }

    public void SetObjectLabel(string label)
    {
    }
}
