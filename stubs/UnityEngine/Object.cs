// Stand-in for UnityEngine.Object (Unity engine API, not available here): names, destruction at
// frame end with Unity's "destroyed equals null", Instantiate as a deep copy, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        internal bool m_destroyed;
        string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }

        public override int GetHashCode() { return m_id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (!Alive(a) && !Alive(b)) return true;
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            Scene.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) { if (Alive(obj)) obj.DestroyNow(); }
        internal virtual void DestroyNow() { m_destroyed = true; }

        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<Object, Object>();
            if (original is GameObject go) return go.Clone(map);
            if (original is Component c) { c.gameObject.Clone(map); return map[c]; }
            // A null original reaches GetType here and throws a NullReferenceException, where
            // Unity throws an ArgumentException for a null original.
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject g ? g.transform : copy is Component c ? c.transform : null;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Scene.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }

        // Copies the serialized fields (public or [SerializeField], not [NonSerialized]) from one
        // object to another, pointing references into the copied hierarchy at their copies.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType(), typeof(Object))) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        // The fields Unity serializes, from type up to stop: public or [SerializeField], neither
        // [NonSerialized] nor readonly.
        static IEnumerable<FieldInfo> SerializedFields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) yield return f;
        }

        // Gives null serialized fields the value Unity's serializer would: an empty string, array
        // or list, or a new instance of a [Serializable] class (nested up to Unity's depth).
        internal static void Populate(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(target.GetType(), typeof(MonoBehaviour)))
            {
                if (f.GetValue(target) != null) continue;
                Type ft = f.FieldType;
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                    && ft.GetCustomAttribute<SerializableAttribute>() != null && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(ft);
                    Populate(v, depth + 1);
                }
                if (v != null) f.SetValue(target, v);
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map != null && map.TryGetValue(o, out Object copy) ? copy : o;
            if (map == null || value == null) return value;
            if (value is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            Type vt = value.GetType();
            if (value is IList l && vt.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (object e in l) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (vt.IsClass && vt != typeof(string) && vt.GetCustomAttribute<SerializableAttribute>() != null && !typeof(Delegate).IsAssignableFrom(vt))
            {
                object n = Activator.CreateInstance(vt, true);
                foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) f.SetValue(n, CopyValue(f.GetValue(value), map));
                return n;
            }
            return value;
        }
    }
}
