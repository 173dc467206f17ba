// Stands in for NGUI's UITweener: play state and timing of a tween; tweened values are kept, not applied.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	bool mStarted = false;
	float mFactor = 0f;

	public bool startedPlaying
	{
		get { return mStarted; }
	}

	public void PlayForward()
	{
		mStarted = true;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = 0f;
	}

	void Update()
	{
		if (!mStarted) return;
		mFactor = Mathf.Min(1f, mFactor + ((duration > 0f) ? Time.deltaTime / duration : 1f));
		if (mFactor >= 1f) enabled = false;
	}
}
