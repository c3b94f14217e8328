// Stand-in for the Unity engine's rendering objects (Unity engine API, not available here): Renderer,
// Material and Shader as plain state, Mesh and MeshFilter, with Unity's per-renderer material copies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_enabled = true;
        [SerializeField] Material[] m_materials = new Material[0];

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); } }

        // The first access copies each shared material for this renderer, named "<name> (Instance)".
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_materials.Length; i++) m_materials[i] = Own(m_materials[i]);
                return (Material[])m_materials.Clone();
            }
            set { sharedMaterials = value; }
        }
        public Material material
        {
            get
            {
                if (m_materials.Length == 0) return null;
                return m_materials[0] = Own(m_materials[0]);
            }
            set { sharedMaterial = value; }
        }
        Material Own(Material m)
        {
            if (m == null || m.m_owner == this) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            copy.m_owner = this;
            return copy;
        }

        // The world box of the object's mesh, or of a unit cube at the transform.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                return ToWorld(transform.localToWorldMatrix, mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one));
            }
        }

        // The axis-aligned world box around a local box's eight corners.
        internal static Bounds ToWorld(Matrix4x4 m, Bounds local)
        {
            Vector3 mn = local.min, mx = local.max;
            var b = new Bounds(m.MultiplyPoint3x4(mn), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
            return b;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        Shader() { }
        /// <summary>
        /// Always gives a new shader with that name, even for a name no shader has, where Unity
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    // Named properties (colours, floats, textures and their offsets and scales). A material made
    // from a shader has the built-in shaders' main colour (white) and main texture.
    public class Material : Object
    {
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        internal Renderer m_owner;

        Material() { }
        public Material(Shader shader)
        {
            this.shader = shader;
            m_values["_Color"] = Color.white;
            m_values["_MainTex"] = null;
        }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            foreach (var kv in source.m_values) m_values[kv.Key] = kv.Value;
            foreach (var kv in source.m_offsets) m_offsets[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>
        /// True only for properties set on this material, including the two that a shader-made
        /// material starts with; Unity answers from the shader's property list instead.
        /// </summary>
        public bool HasProperty(string propertyName) { return m_values.ContainsKey(propertyName); }
        T Get<T>(string key, T otherwise) { return m_values.TryGetValue(key, out object v) && v is T t ? t : otherwise; }

        public Color GetColor(string propertyName) { return Get(propertyName, Color.black); }
        public void SetColor(string propertyName, Color color) { m_values[propertyName] = color; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTexture(string propertyName, Texture texture) { m_values[propertyName] = texture; }
        public Vector2 GetTextureOffset(string propertyName) { return m_offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
    }

    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
        Vector2[] m_uv = new Vector2[0];
        int[] m_triangles = new int[0];
        Bounds m_bounds;
        internal MeshFilter m_owner;

        public Mesh() { }
        internal Mesh(Mesh source)
        {
            name = source.name;
            m_vertices = source.vertices; m_normals = source.normals; m_uv = source.uv; m_triangles = source.triangles; m_bounds = source.m_bounds;
        }

        // Arrays are copied in and out, as Unity does; setting the vertices recomputes the bounds.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set { m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
        }
        public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
        public int[] triangles
        {
            get { return (int[])m_triangles.Clone(); }
            set
            {
                // Only the index range is checked, so a count that is not a multiple of three is
                // kept here, where Unity rejects it.
                int[] t = value ?? new int[0];
                foreach (int i in t) if (i < 0 || i >= m_vertices.Length) throw new ArgumentException("Mesh.triangles is out of bounds of the vertices");
                m_triangles = (int[])t.Clone();
            }
        }
        public int vertexCount { get { return m_vertices.Length; } }
        public Bounds bounds { get { return m_bounds; } }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { m_bounds = new Bounds(); return; }
            var b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            m_bounds = b;
        }

        // Each vertex gets the normalized sum of its triangles' face normals.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_vertices.Length];
            for (int i = 0; i + 2 < m_triangles.Length; i += 3)
            {
                int a = m_triangles[i], b = m_triangles[i + 1], c = m_triangles[i + 2];
                Vector3 face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_normals = n;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_mesh;

        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
        // The first access copies the shared mesh for this filter, named "<name> Instance".
        public Mesh mesh
        {
            get
            {
                if (m_mesh != null && m_mesh.m_owner != this) m_mesh = new Mesh(m_mesh) { name = m_mesh.name + " Instance", m_owner = this };
                return m_mesh;
            }
            set { m_mesh = value; if (value != null) value.m_owner = this; }
        }
    }
}
