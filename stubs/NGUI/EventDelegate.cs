// Plain stand-in for NGUI, written for this project from how the game calls it.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;

    [System.NonSerialized] Callback mCachedCallback;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        if (call == null)
            return;
        mTarget = call.Target as MonoBehaviour;
        mMethodName = call.Method.Name;
        mCachedCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public void Execute()
    {
        // A cached callback bound to some other component (e.g. copied into a clone) is stale.
        if (mCachedCallback != null && mCachedCallback.Target is MonoBehaviour
            && !ReferenceEquals(mCachedCallback.Target, mTarget))
            mCachedCallback = null;

        if (mCachedCallback != null)
        {
            if (mCachedCallback.Target is MonoBehaviour && mTarget == null)
                return;
            mCachedCallback();
            return;
        }

        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
            return;

        MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
        if (method != null)
            method.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    bool Matches(Callback call)
    {
        if (mCachedCallback != null && mCachedCallback.Equals(call))
            return true;
        return (object)mTarget != null && ReferenceEquals(mTarget, call.Target)
            && mMethodName == call.Method.Name;
    }

    static MethodInfo FindMethod(System.Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public
            | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (System.Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo method = t.GetMethod(name, flags, null, System.Type.EmptyTypes, null);
            if (method != null)
                return method;
        }
        return null;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null)
            return null;
        foreach (EventDelegate existing in list)
        {
            if (existing != null && existing.Matches(callback))
                return existing;
        }
        EventDelegate ev = new EventDelegate(callback);
        list.Add(ev);
        return ev;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list != null && ev != null)
            list.Add(ev);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (EventDelegate ev in new List<EventDelegate>(list))
        {
            if (ev != null)
                ev.Execute();
        }
    }
}
