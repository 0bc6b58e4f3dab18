// Plain stand-in for NGUI, written for this project from how the game calls it.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    // Serialized, so that the delegate of a cloned prefab points at the clone's component.
    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;

    public EventDelegate() { }

    public EventDelegate(Callback call) : this(call.Target as MonoBehaviour, call.Method.Name) { }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    // Calls the parameterless method by name, of any access; nothing when the target is gone.
    public void Execute()
    {
        if (mTarget == null)
            return;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (System.Type t = mTarget.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo method = t.GetMethod(mMethodName, flags, null, System.Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, null, null);
                return;
            }
        }
    }

    // Adds the callback unless the list already calls the same method on the same target.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate ev = list.Find(e => e.mTarget == (callback.Target as MonoBehaviour) && e.mMethodName == callback.Method.Name);
        if (ev == null)
            list.Add(ev = new EventDelegate(callback));
        return ev;
    }

    // Runs over a copy, so a callback may change the list.
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate ev in list.ToArray())
            ev.Execute();
    }
}
