// Stands in for NGUI's EventDelegate: a handler a button runs.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// Serialized as NGUI does, so Instantiate points a cloned button at the clone's component.
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	[NonSerialized] Callback mCachedCallback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		if (call != null)
		{
			mTarget = call.Target as MonoBehaviour;
			mMethodName = call.Method.Name;
		}
	}

	public bool Execute()
	{
		if (mCachedCallback == null || (mTarget != null && !ReferenceEquals(mCachedCallback.Target, mTarget)))
		{
			if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
			mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mMethodName);
		}
		mCachedCallback();
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null) list[i].Execute();
		}
	}
}
