// Stand-in for UnityEngine.GameObject (Unity engine API, not available here): components,
// activation with Awake/OnEnable/OnDisable, lookups by name and type, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.Attach(this);
            Scene.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag is a plain comparison. Unity throws
        /// when an undefined tag is set, and CompareTag with an undefined tag logs an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy { get { return m_activeSelf && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Scene.Refresh(this);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in r.m_types) if (GetComponent(t) == null && !t.IsAbstract) AddComponent(t);
            // A type that is not a Component makes this cast throw here, whereas Unity logs an
            // error and returns null.
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is MonoBehaviour) Populate(c, 0);
            c.Attach(this);
            Scene.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        internal void Detach(Component c) { m_components.Remove(c); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && c) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_components) if (c.GetType().Name == type && c) return c;
            return null;
        }
        public Component[] GetComponents(Type type)
        {
            var l = new List<Component>();
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && c) l.Add(c);
            return l.ToArray();
        }
        public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component[] all = GetComponentsInChildren(type, includeInactive);
            return all.Length > 0 ? all[0] : null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var l = new List<Component>();
            Collect(this, type, includeInactive, l);
            return l.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> l)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            l.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform.m_children.ToArray()) Collect(child.gameObject, type, includeInactive, l);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) l.AddRange(t.gameObject.GetComponents<T>());
            return l.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string root = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in Scene.Roots())
                {
                    if (go.name != root || !go.activeInHierarchy) continue;
                    if (slash < 0) return go;
                    Transform t = go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Scene.AllObjects()) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        // The old shortcut properties.
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        // Copies this object, its components' serialized fields and its children.
        internal GameObject Clone(Dictionary<Object, Object> map)
        {
            bool root = map.Count == 0;
            var copy = new GameObject(root ? name + "(Clone)" : name);
            copy.m_activeSelf = false;
            copy.tag = tag; copy.layer = layer;
            map[this] = copy; map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            var comps = new List<KeyValuePair<Component, Component>>();
            foreach (Component c in m_components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(copy);
                map[c] = n;
                comps.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in transform.m_children)
            {
                GameObject cc = child.gameObject.Clone(map);
                cc.transform.SetParent(copy.transform, false);
            }
            foreach (var kv in comps) { CopyFields(kv.Key, kv.Value, map); if (kv.Key is Behaviour b) ((Behaviour)kv.Value).m_enabled = b.m_enabled; }
            if (root)
            {
                if (transform.parent != null) copy.transform.SetParent(transform.parent, false);
                foreach (Object o in map.Values) if (o is Component c && !(c is Transform)) Scene.Added(c, false);
                copy.m_activeSelf = m_activeSelf;
                Scene.Refresh(copy);
            }
            else copy.m_activeSelf = m_activeSelf;
            return copy;
        }

        internal override void DestroyNow()
        {
            Scene.DestroyHierarchy(this);
            transform.SetParent(null, false);
            MarkDestroyed();
        }
        void MarkDestroyed()
        {
            m_destroyed = true;
            foreach (Component c in m_components) c.m_destroyed = true;
            foreach (Transform child in transform.m_children) child.gameObject.MarkDestroyed();
            Scene.Unregister(this);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
