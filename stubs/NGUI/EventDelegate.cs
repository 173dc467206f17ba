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

	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		mTarget = call.Target as MonoBehaviour;
		mMethodName = call.Method.Name;
	}

	public static void Execute(List<EventDelegate> list)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			// A clone's copy has no cached callback: it is made for the clone's component.
			if (del.mCachedCallback == null) del.mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), del.mTarget, del.mMethodName);
			del.mCachedCallback();
		}
	}
}
