// Stand-in for UnityEngine.Camera (Unity engine API, not available here): viewport, projection and
// view matrices, and the conversions between world, viewport and screen points, with Unity's conventions.
namespace UnityEngine
{

    public class Camera : Behaviour
    {
        [SerializeField] float m_fieldOfView = 60f;
        [SerializeField] bool m_orthographic;
        [SerializeField] float m_orthographicSize = 5f;
        [SerializeField] float m_near = 0.3f, m_far = 1000f;
        [SerializeField] Rect m_rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] float m_aspect = -1f;
        [SerializeField] bool m_customProjection;
        [SerializeField] Matrix4x4 m_projection;
        [SerializeField] float m_depth;
        [SerializeField] Color m_backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
        [SerializeField] RenderTexture m_targetTexture;

        // The first enabled camera of an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Scene.AllObjects())
                {
                    if (!go.CompareTag("MainCamera")) continue;
                    foreach (Camera c in go.GetComponents<Camera>()) if (c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }
        [System.Obsolete] public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
        public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
        public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
        public float nearClipPlane { get { return m_near; } set { m_near = value; } }
        public float farClipPlane { get { return m_far; } set { m_far = value; } }
        public float depth { get { return m_depth; } set { m_depth = value; } }
        public Color backgroundColor { get { return m_backgroundColor; } set { m_backgroundColor = value; } }
        public RenderTexture targetTexture { get { return m_targetTexture; } set { m_targetTexture = value; } }

        // The size of what the camera draws into: its target texture, else the screen.
        Vector2 TargetSize { get { return m_targetTexture != null ? new Vector2(m_targetTexture.width, m_targetTexture.height) : new Vector2(Screen.width, Screen.height); } }

        // The normalized viewport; pixelRect is it in pixels of the target, clipped to the target.
        public Rect rect { get { return m_rect; } set { m_rect = value; } }
        public Rect pixelRect
        {
            get
            {
                Vector2 s = TargetSize;
                float x0 = Mathf.Clamp01(m_rect.xMin), y0 = Mathf.Clamp01(m_rect.yMin), x1 = Mathf.Clamp01(m_rect.xMax), y1 = Mathf.Clamp01(m_rect.yMax);
                return new Rect(x0 * s.x, y0 * s.y, Mathf.Max(0f, x1 - x0) * s.x, Mathf.Max(0f, y1 - y0) * s.y);
            }
            set
            {
                Vector2 s = TargetSize;
                m_rect = new Rect(value.x / s.x, value.y / s.y, value.width / s.x, value.height / s.y);
            }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect
        {
            get
            {
                if (m_aspect > 0f) return m_aspect;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { m_aspect = value; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_customProjection) return m_projection;
                if (m_orthographic)
                {
                    float h = m_orthographicSize, w = h * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, m_near, m_far);
                }
                return Matrix4x4.Perspective(m_fieldOfView, aspect, m_near, m_far);
            }
            set { m_projection = value; m_customProjection = true; }
        }

        // The camera looks down its +Z; view space is right-handed with -Z forward.
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix; } }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        // Viewport x, y in 0..1 from the bottom-left; z is the distance along the view direction.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = worldToCameraMatrix.MultiplyPoint(position);
            Vector4 clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
            float w = clip.w == 0f ? 1f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 n = Unproject(position.x, position.y, -1f), f = Unproject(position.x, position.y, 1f);
            float t = f.z == n.z ? 0f : (-position.z - n.z) / (f.z - n.z);
            return cameraToWorldMatrix.MultiplyPoint(n + (f - n) * t);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        // A world ray from the near plane through the point.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Matrix4x4 toWorld = cameraToWorldMatrix;
            Vector3 n = toWorld.MultiplyPoint(Unproject(position.x, position.y, -1f));
            Vector3 f = toWorld.MultiplyPoint(Unproject(position.x, position.y, 1f));
            return new Ray(n, f - n);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        // The view-space point at viewport (x, y) on the clip-space depth ndcZ (-1 near, 1 far).
        Vector3 Unproject(float x, float y, float ndcZ)
        {
            Vector4 p = projectionMatrix.inverse * new Vector4(x * 2f - 1f, y * 2f - 1f, ndcZ, 1f);
            return new Vector3(p.x / p.w, p.y / p.w, p.z / p.w);
        }

        // Nothing is drawn; a target texture is filled with the background colour and marked rendered.
        public void Render()
        {
            if (m_targetTexture == null) return;
            m_targetTexture.Fill(m_backgroundColor);
            m_targetTexture.m_renderCount++;
        }
    }
}
