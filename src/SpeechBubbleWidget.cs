/*
 * Drives a habitant's speech bubble, which comes in a large and a small variant, each run by its
 * own Animator. SetSpeechBubbleState fires open and close triggers from the showingBig and
 * showingSmall flags, so a bubble gets a trigger only when its visible state changes.
 * SetBaseDesireType fills the large bubble from the first technology of a category. The drag
 * callbacks show a signed cost difference on the reward labels of the bubble whose category
 * matches. The first SetPosition call also shifts every child widget's depth by height and hides
 * the reward labels.
 */
using UnityEngine;
using System;

public class SpeechBubbleWidget : MonoBehaviour
{
	/// <summary>
	/// Invoked by PressedSpeechBubble; when it is null, a press does nothing.
	/// </summary>
	public Action pressedSpeechBubble;

	public GameObject largeSpeechBubble;
	public UISprite largeTechnologySprite;
	public UILabel largeTechnologyName;
	public UILabel largeTechnologyDescription;
	public UILabel largeTechnologyPrice;
	
	public GameObject smallSpeechBubble;
	public UISprite smallUnknownSprite;
	public UISprite smallTechnologySprite;
	
	public UILabel[] rewardLabels = new UILabel[]{};
	public GameObject largeRewardObject;
	public GameObject smallRewardObject;
	
	protected BaseTechnologyCategory _baseType;
	
	private bool setDepth;
	
	private Animator largeBubbleAnimator;
	private Animator smallBubbleAnimator;
	private bool showingSmall;
	private bool showingBig;
	private bool wasUnknown;
	
	// ---------------------------------------------------
	private void Awake()
	{
		// Animators are picked by GameObject name: a name containing Small wins over Large, and an
		// unmatched animator is ignored.
		Animator[] animators = GetComponentsInChildren<Animator> ();
		foreach(Animator anim in animators)
		{
			if(anim.gameObject.name.Contains("Small"))
			{
				smallBubbleAnimator = anim;
			}
			else if(anim.gameObject.name.Contains("Large"))
			{
				largeBubbleAnimator = anim;
			}
		}
	}
	
	
	// hiding/showing gui related representation
	protected void SetGameObjectState(GameObject go, bool active)
	{
		go.SetActive(active);
	}
	
	
	
	public void SetPosition(Vector2 position)
	{
		const float SpeechBubbleUpPositionFix = 0.1f;
		const float SpeechBubbleRightPositionFix = 0.31f;
		// Places the bubble 0.31 to the right of and 0.1 above the given point.
		transform.position = position + new Vector2 (SpeechBubbleRightPositionFix, SpeechBubbleUpPositionFix);
		
		// SetMyDepth adds to the existing depths, so this flag keeps repeated positioning from
		// stacking the offset.
		if (!setDepth)
		{
			SetMyDepth();
			setDepth = true;
			
			SetRewardLabels(string.Empty);
		}
	}
	
	
	private void SetMyDepth()
	{
		// Example: y = 10 gives (13 - 10) * 100 = 300 added to each depth, and y = 13.5 gives -50.
		// Lower bubbles therefore get higher depths than higher ones.
		int depthOffset = Mathf.RoundToInt( (13f - transform.position.y) * 100);
		
		var childWidgets = GetComponentsInChildren<UIWidget>();
		foreach(var childWidget in childWidgets)
		{
			childWidget.depth += depthOffset;
		}
	}
	
	public void SetBaseDesireType(BaseTechnologyCategory baseCategory)
	{
		// None is ignored and keeps the previous category.
		if (baseCategory == BaseTechnologyCategory.None) {
			return;
		}
		
		// The lookup for this category must return at least one technology, because index 0 is
		// read without a check.
		_baseType = baseCategory;
		
		// handle large widget - as it has static values, all else is handled as events based on TechnologyWidgetController of ShopGUI
		SetupLargeTechnology( TechnologyController.instance.GetBaseTechnologyFromTechnologyCategory( baseCategory)[0]);
	}
	
	
	public void SetupLargeTechnology(BaseTechnology baseTechnology)
	{
		// A null technology leaves both bubbles unchanged.
		if(baseTechnology != null)
		{
			largeTechnologySprite.spriteName = baseTechnology.baseIconName;
			largeTechnologyName.text = baseTechnology.baseLocalizedName;
			largeTechnologyDescription.text = baseTechnology.baseDescription;
			largeTechnologyPrice.text = baseTechnology.totalCost.ToString();
			
			// small
			smallTechnologySprite.spriteName = baseTechnology.baseIconName;
		}
	}
	
	
	public void SetSpeechBubbleState(HabitantState state)
	{
		// All four triggers are cleared first, so a trigger that an earlier call set but that was
		// never consumed cannot fire along with the new one.
		largeBubbleAnimator.ResetTrigger("CloseBig");
		largeBubbleAnimator.ResetTrigger("OpenBig");
		smallBubbleAnimator.ResetTrigger("CloseSmall");
		smallBubbleAnimator.ResetTrigger("OpenSmall");
		
		switch (state)
		{
			
		case HabitantState.NoDesire:
			smallUnknownSprite.enabled = false;
			smallTechnologySprite.enabled = true;
			
			// close large
			if(showingBig)
				largeBubbleAnimator.SetTrigger("CloseBig");
			
			// close small
			if(showingSmall)
				smallBubbleAnimator.SetTrigger("CloseSmall");
			
			showingSmall = showingBig = false;
			
			break;
			
		case HabitantState.UnknownDesire: //small
			smallUnknownSprite.enabled = true;
			smallTechnologySprite.enabled = false;
			
			// close large
			if(showingBig)
				largeBubbleAnimator.SetTrigger("CloseBig");
			
			// open small
			if(!showingSmall)
				smallBubbleAnimator.SetTrigger("OpenSmall");
			
			showingSmall = true;
			showingBig = false;
			wasUnknown = true;
			
			break;
			
		case HabitantState.KnownDesire_Big:
			
			// Coming from UnknownDesire, the sprites are left as they are, so the closing small
			// bubble keeps its unknown icon.
			if(!wasUnknown)
			{
				smallUnknownSprite.enabled = false;
				smallTechnologySprite.enabled = true;
			}
			
			
			// open large
			if(!showingBig)
				largeBubbleAnimator.SetTrigger("OpenBig");
			
			// close small
			if(showingSmall)
				smallBubbleAnimator.SetTrigger("CloseSmall");
			
			showingBig = true;
			showingSmall = false;
			wasUnknown = false;
			
			break;
			
		case HabitantState.KnownDesire_Small:
			smallUnknownSprite.enabled = false;
			smallTechnologySprite.enabled = true;
			
			// close large
			if(showingBig)
				largeBubbleAnimator.SetTrigger("CloseBig");
			
			// open small
			if(!showingSmall)
				smallBubbleAnimator.SetTrigger("OpenSmall");
			
			showingSmall = true;
			showingBig = false;
			wasUnknown = false;
			
			break;
			
		// Other states only clear the triggers and leave the flags unchanged.
		default:
			break;
		}
	}
	
	public void HideSpeechBubble()
	{
		// Deactivates both bubbles without touching showingBig or showingSmall, so a later state
		// change still fires triggers from the old flags.
		smallUnknownSprite.enabled = false;
		smallTechnologySprite.enabled = false;

		SetGameObjectState(largeSpeechBubble, false);
		SetGameObjectState(smallSpeechBubble, false);
	}
	
	public void PressedSpeechBubble()
	{
		if(pressedSpeechBubble != null)
			pressedSpeechBubble();
	}
	
	
	
	private void SetRewardLabels(string text)
	{
		// A null or empty text hides every label's parent; any other text shows them.
		bool hide = string.IsNullOrEmpty(text); 
		
		
		foreach(UILabel label in rewardLabels)
		{
			label.transform.parent.gameObject.SetActive(!hide);
			
			// set text
			label.text = text;
			
			// animate
			TweenScale ts = label.transform.parent.gameObject.GetComponent<TweenScale>();
			// The tween restarts on each call, including calls that hide the labels.
			if(ts != null)
			{
				ts.ResetToBeginning();
				ts.PlayForward();				
			}
		}
		
	}
	
	
	// called on drag start event
	public void StartDraggingTechnology(BaseTechnology tech)
	{
		BaseTechnologyCategory toCategory = tech.baseType;
		
		
		// Only the bubble for the dragged technology's category shows a reward.
		if(toCategory == _baseType) // we are dragging to this instance 
		{
			int toCost = tech.totalCost;
			int fromCost = TechnologyController.instance.GetBaseTechnologyFromMaterialType(tech.type).totalCost;// old materialtype total cost;
			
			// Example: fromCost 50 and toCost 30 give "+20", the reverse gives "-20", and equal
			// costs give "0", which still shows the labels.
			int reward = fromCost-toCost;
			
			string reward_str = string.Empty;
			
			if(reward<0)
				reward_str = "-";
			if(reward>0)
				reward_str = "+";
			
			SetRewardLabels(reward_str+Mathf.Abs(reward).ToString());
		}
	}
	
	
	public void StopDraggingTechnology()
	{
		SetRewardLabels(string.Empty);
	}
}
