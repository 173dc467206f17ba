using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// World object of the city that can be hidden, scaled, given a sprite and faded. Subclasses keep
/// their own Awake and Update, so everything here is set up on first use.
/// </summary>
public class EnvironmentObject : MonoBehaviour
{
	protected SpriteRenderer _spriteRenderer;
	/// <summary>
	/// The renderer on this object itself; body parts and icons sit on children.
	/// </summary>
	public SpriteRenderer spriteRenderer
	{
		get
		{
			if(_spriteRenderer == null)
			{
				_spriteRenderer = GetComponent<SpriteRenderer>();
			}
			return _spriteRenderer;
		}
	}

	/// <summary>
	/// The fade last started on each renderer; an older fade on the same renderer stops at its
	/// next step.
	/// </summary>
	private Dictionary<SpriteRenderer, int> runningFades = new Dictionary<SpriteRenderer, int>();
	private int fadeCount = 0;

	/// <summary>
	/// Shows or hides every sprite of the object and its children.
	/// </summary>
	public virtual void SetEnvironmentObjectState(bool visible)
	{
		foreach(SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
		{
			sr.enabled = visible;
		}
	}

	public void SetSprite(Sprite sprite)
	{
		if(spriteRenderer != null)
		{
			spriteRenderer.sprite = sprite;
		}
	}

	public void SetScale(float scale)
	{
		transform.localScale = Vector3.one * scale;
	}

	/// <summary>
	/// Fades the renderer to color at full alpha over time seconds of game time; a time of 0 sets
	/// it at once. The callback may be null.
	/// </summary>
	public void FadeSpriteIn(float time, Color color, SpriteRenderer sr, Action callback)
	{
		StartCoroutine(FadeSprite(time, new Color(color.r, color.g, color.b, 1f), sr, callback));
	}

	/// <summary>
	/// Fades the renderer to color at zero alpha, the same way as FadeSpriteIn.
	/// </summary>
	public void FadeSpriteOut(float time, Color color, SpriteRenderer sr, Action callback)
	{
		StartCoroutine(FadeSprite(time, new Color(color.r, color.g, color.b, 0f), sr, callback));
	}

	private IEnumerator FadeSprite(float time, Color targetColor, SpriteRenderer sr, Action callback)
	{
		int fade = ++fadeCount;
		runningFades[sr] = fade;

		Color startColor = sr.color;
		float startTime = Time.time;
		float elapsed = 0f;
		while(elapsed < time)
		{
			sr.color = Color.Lerp(startColor, targetColor, elapsed / time);
			yield return 0;
			int lastFade;
			if(sr == null || !runningFades.TryGetValue(sr, out lastFade) || lastFade != fade)
			{
				yield break;
			}
			elapsed = Time.time - startTime;
		}
		sr.color = targetColor;
		runningFades.Remove(sr);

		if(callback != null)
		{
			callback();
		}
	}
}
