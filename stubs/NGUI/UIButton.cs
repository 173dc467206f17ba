// Stands in for NGUI's UIButton: enabled state through its collider, state sprites, and the onClick handlers.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	[SerializeField]
	string mNormalSprite;

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = NGUITools.GetComp<Collider>(gameObject);
			if (col != null) return col.enabled;
			Collider2D c2d = NGUITools.GetComp<Collider2D>(gameObject);
			if (c2d != null) return c2d.enabled;
			return true;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = NGUITools.GetComp<Collider>(gameObject);
			Collider2D c2d = NGUITools.GetComp<Collider2D>(gameObject);
			if (col != null) col.enabled = value;
			else if (c2d != null) c2d.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		// This stub has no hover state, so hoverSprite is never shown. NGUI's Hover state swaps
		// the sprite to it.
		switch (state)
		{
			case State.Normal: SetSprite(mNormalSprite); break;
			case State.Pressed: SetSprite(pressedSprite); break;
			case State.Disabled: SetSprite(disabledSprite); break;
		}
	}

	protected void SetSprite(string sp)
	{
		UISprite sprite = NGUITools.GetComp<UISprite>(gameObject);
		if (sprite != null && !string.IsNullOrEmpty(sp)) sprite.spriteName = sp;
	}

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
