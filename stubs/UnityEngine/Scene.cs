// Part of the Unity engine stand-in: the loaded scene's objects and the frame loop's bookkeeping
// (messages in Unity's order, Invoke timers, coroutines, destruction at frame end). Internal.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps static lists of the scene's objects, components, pending destroys, Invoke timers and
    /// coroutines, and the frame loop drives them through Broadcast, StartPending, RunInvokes,
    /// ProcessDestroys and ResumeCoroutines. Added and Refresh send Awake, OnEnable and OnDisable
    /// as activation changes, and the destroy methods send OnDisable and OnDestroy, then stop the
    /// component's coroutines and Invokes. Messages finds message methods by name through
    /// reflection, caching them per type and name, and starts a returned IEnumerator as a
    /// coroutine. Clear destroys the root objects and then empties every list.
    /// </summary>
    internal static class Scene
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Component> s_components = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

        class InvokeEntry { public MonoBehaviour owner; public string method; public float time; }

        internal static void Clear()
        {
            foreach (GameObject go in s_objects.ToArray()) if (go.transform.parent == null && go) go.DestroyNow();
            s_objects.Clear(); s_components.Clear(); s_destroys.Clear(); s_invokes.Clear(); s_coroutines.Clear();
        }

        internal static void Register(GameObject go) { s_objects.Add(go); }
        internal static void Unregister(GameObject go) { s_objects.Remove(go); }
        internal static IEnumerable<GameObject> AllObjects() { return s_objects.ToArray(); }
        internal static IEnumerable<GameObject> Roots() { return s_objects.FindAll(g => g.transform.parent == null); }

        // A component has been attached: it wakes now if its object is active.
        internal static void Added(Component c, bool wake = true)
        {
            s_components.Add(c);
            if (wake) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.m_destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                if (c is MonoBehaviour) Messages.Call(c, "Awake", null);
            }
            if (c is Behaviour b) EnabledChanged(b);
        }

        // Awakes, enables or disables what the activation of go's hierarchy changed.
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed) continue;
                if (go.activeInHierarchy) Wake(c);
                else
                {
                    if (c is Behaviour b) EnabledChanged(b);
                    if (c is MonoBehaviour m) StopCoroutines(m);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray()) Refresh(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            bool on = b.m_enabled && !b.m_destroyed && b.gameObject.activeInHierarchy;
            if (on == b.m_on) return;
            b.m_on = on;
            if (b is MonoBehaviour) Messages.Call(b, on ? "OnEnable" : "OnDisable", null);
        }

        internal static void ScheduleDestroy(Object obj, float time) { s_destroys.Add(new KeyValuePair<Object, float>(obj, time)); }

        internal static void DestroyComponent(Component c)
        {
            if (c is Behaviour b) { b.m_enabled = false; EnabledChanged(b); }
            Ended(c);
            c.gameObject.Detach(c);
            s_components.Remove(c);
        }

        // OnDisable then OnDestroy through go's hierarchy; go is then removed.
        internal static void DestroyHierarchy(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour b) { b.m_enabled = false; EnabledChanged(b); }
                Ended(c);
                s_components.Remove(c);
            }
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyHierarchy(child.gameObject);
        }

        static void Ended(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (c.m_awoken) Messages.Call(c, "OnDestroy", null);
                StopCoroutines(m);
                CancelInvoke(m, null);
            }
            c.m_destroyed = true;
        }

        // ---- the frame's phases ----

        internal static void Broadcast(string message, object value = null)
        {
            foreach (Component c in s_components.ToArray())
                if (c is MonoBehaviour b && b.m_on && !b.m_destroyed && Messages.Has(b.GetType(), message)) Messages.Call(b, message, value);
        }

        internal static void StartPending()
        {
            foreach (Component c in s_components.ToArray())
            {
                if (c is MonoBehaviour b && b.m_on && !b.m_started && !b.m_destroyed)
                {
                    b.m_started = true;
                    Messages.Call(b, "Start", null);
                }
            }
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(e) || e.time > Time.time) continue;
                s_invokes.Remove(e);
                if (e.owner) Messages.Call(e.owner, e.method, null);
            }
        }

        internal static void ProcessDestroys()
        {
            foreach (var kv in s_destroys.ToArray())
            {
                if (kv.Value > Time.time) continue;
                s_destroys.Remove(kv);
                if (kv.Key) kv.Key.DestroyNow();
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { s_invokes.RemoveAll(e => e.owner == owner && (method == null || e.method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return s_invokes.Exists(e => e.owner == owner && (method == null || e.method == method)); }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                c.m_done = true;
                return c;
            }
            s_coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (c.m_owner == owner) { c.m_done = true; s_coroutines.Remove(c); }
        }

        // A coroutine that waits on another resumes in the frame that one ends, as in Unity.
        internal static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (c.WaitsOn(finished) && !c.m_done) c.Advance();
        }

        internal enum Phase { Update, Fixed, EndOfFrame }

        internal static void ResumeCoroutines(Phase phase)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done) { s_coroutines.Remove(c); continue; }
                if (!c.Ready(phase)) continue;
                c.Advance();
                if (c.m_done) s_coroutines.Remove(c);
            }
        }
    }

    // Finds and calls Unity messages by name, with any access, as the engine does.
    internal static class Messages
    {
        static readonly Dictionary<string, MethodInfo[]> s_cache = new Dictionary<string, MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            if (s_cache.TryGetValue(key, out MethodInfo[] found)) return found;
            var l = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
            found = l.ToArray();
            s_cache[key] = found;
            return found;
        }

        internal static bool Has(Type type, string name) { return Find(type, name).Length > 0; }

        // Calls name on every MonoBehaviour of go; true when one had it.
        internal static bool Send(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_destroyed || Find(c.GetType(), name).Length == 0) continue;
                any = true;
                Call(c, name, value);
            }
            return any;
        }

        internal static object Call(Component target, string name, object value)
        {
            MethodInfo[] ms = Find(target.GetType(), name);
            if (ms.Length == 0) return null;
            MethodInfo m = Array.Find(ms, x => x.GetParameters().Length == (value != null ? 1 : 0)) ?? ms[0];
            ParameterInfo[] ps = m.GetParameters();
            object[] args = new object[ps.Length];
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (value == null || pt.IsInstanceOfType(value)) args[0] = value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null);
                else
                {
                    try { args[0] = Convert.ChangeType(value, pt); }
                    catch (Exception) { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + "\nCalling function " + name + " with the wrong type of argument", target); return null; }
                }
            }
            object r;
            try { r = m.Invoke(m.IsStatic ? null : target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target); return null; }
            if (r is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) return Scene.StartCoroutine(mb, routine);
            return r;
        }
    }
}
