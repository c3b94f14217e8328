// Stands in for NGUI's EventDelegate: a callback kept in a list (onClick, onChange, onFinished) and run from it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// A callback on a script is kept as its target and method, as the inspector would keep it, so a
// copied object calls its own copy; any other callback (a lambda) is kept as it is.
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour m_target;
    [SerializeField] string m_methodName;
    [NonSerialized] MethodInfo m_method;
    [NonSerialized] Callback m_callback;
    public bool oneShot;

    EventDelegate() { }
    public EventDelegate(Callback call)
    {
        if (call.Target is MonoBehaviour mb) { m_target = mb; m_method = call.Method; m_methodName = call.Method.Name; }
        else m_callback = call;
    }

    bool Matches(Callback call)
    {
        if (call.Target is MonoBehaviour mb) return m_target == mb && m_methodName == call.Method.Name;
        return m_callback == call;
    }

    public void Execute()
    {
        if (m_callback != null) { m_callback(); return; }
        if (!m_target) return;
        if (m_method == null || !m_method.DeclaringType.IsInstanceOfType(m_target))
            m_method = m_target.GetType().GetMethod(m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (m_method == null) return;
        try { m_method.Invoke(m_target, null); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException, m_target); }
    }

    // Runs every callback of the list as it was when called; the one-shot ones are then removed.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del == null) continue;
            if (del.oneShot) list.Remove(del);
            del.Execute();
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null || callback == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Matches(callback)) return d;
        var del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }
}
