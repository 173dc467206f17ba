// Stands in for NGUI's UITweener: play state and timing of a tween; nothing is tweened.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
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
		mFactor += Time.deltaTime;
		if (mFactor >= 1f) enabled = false;
	}
}
