// Stands in for NGUI's UIWidget: a rectangle centred on its transform with colour, size and anchors to other rectangles.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public delegate void OnDimensionsChanged();
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    // One edge's anchor: the edge sits at `relative` (0 = left or bottom, 1 = right or top) of the
    // target's rectangle, plus `absolute` pixels.
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    [SerializeField] Color m_color = Color.white;
    [SerializeField] int m_width = 100;
    [SerializeField] int m_height = 100;
    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    public OnDimensionsChanged onChange;

    public Transform cachedTransform { get { return transform; } }
    public Color color { get { return m_color; } set { m_color = value; } }
    public float alpha { get { return m_color.a; } set { Color c = m_color; c.a = value; m_color = c; } }

    public int width
    {
        get { return m_width; }
        set { SetDimensions(value, keepAspectRatio != AspectRatioSource.Free ? Mathf.RoundToInt(value / aspectRatio) : m_height); }
    }
    public int height
    {
        get { return m_height; }
        set { SetDimensions(keepAspectRatio != AspectRatioSource.Free ? Mathf.RoundToInt(value * aspectRatio) : m_width, value); }
    }

    public void SetDimensions(int w, int h)
    {
        if (w == m_width && h == m_height) return;
        m_width = w; m_height = h;
        if (onChange != null) onChange();
    }

    // The corners around the transform (the pivot is the centre): bottom-left, top-left, top-right, bottom-right.
    public Vector3[] localCorners
    {
        get
        {
            float x = m_width * 0.5f, y = m_height * 0.5f;
            return new[] { new Vector3(-x, -y), new Vector3(-x, y), new Vector3(x, y), new Vector3(x, -y) };
        }
    }
    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    // Places the rectangle whose bottom-left corner is (x, y) in the parent's space.
    public void SetRect(float x, float y, float w, float h)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(x + w * 0.5f, y + h * 0.5f, p.z);
        SetDimensions(Mathf.RoundToInt(w), Mathf.RoundToInt(h));
    }

    bool isAnchored { get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; } }

    // Anchors every edge to t's rectangle where it is now; null removes the anchors.
    public void SetAnchor(Transform t)
    {
        foreach (AnchorPoint a in new[] { leftAnchor, rightAnchor, bottomAnchor, topAnchor }) a.target = t;
        if (t == null) return;
        float[] mine = Edges(), theirs = EdgesOf(t);
        leftAnchor.relative = 0f; rightAnchor.relative = 1f; bottomAnchor.relative = 0f; topAnchor.relative = 1f;
        leftAnchor.absolute = Mathf.RoundToInt(mine[0] - theirs[0]);
        rightAnchor.absolute = Mathf.RoundToInt(mine[1] - theirs[1]);
        bottomAnchor.absolute = Mathf.RoundToInt(mine[2] - theirs[2]);
        topAnchor.absolute = Mathf.RoundToInt(mine[3] - theirs[3]);
    }

    // Lays the widget out from its anchor targets' edges, in its parent's space.
    public void UpdateAnchors()
    {
        if (!isAnchored) return;
        float[] e = Edges();
        if (leftAnchor.target) e[0] = Edge(leftAnchor, 0);
        if (rightAnchor.target) e[1] = Edge(rightAnchor, 0);
        if (bottomAnchor.target) e[2] = Edge(bottomAnchor, 2);
        if (topAnchor.target) e[3] = Edge(topAnchor, 2);
        int w = Mathf.RoundToInt(e[1] - e[0]), h = Mathf.RoundToInt(e[3] - e[2]);
        if (keepAspectRatio == AspectRatioSource.BasedOnWidth) h = Mathf.RoundToInt(w / aspectRatio);
        else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * aspectRatio);
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3((e[0] + e[1]) * 0.5f, (e[2] + e[3]) * 0.5f, p.z);
        SetDimensions(w, h);
    }

    float Edge(AnchorPoint a, int axis)
    {
        float[] t = EdgesOf(a.target);
        return Mathf.LerpUnclamped(t[axis], t[axis + 1], a.relative) + a.absolute;
    }

    // This widget's left, right, bottom and top in its parent's space.
    float[] Edges()
    {
        Vector3 p = transform.localPosition;
        return new[] { p.x - m_width * 0.5f, p.x + m_width * 0.5f, p.y - m_height * 0.5f, p.y + m_height * 0.5f };
    }

    // The left, right, bottom and top of t's rectangle (a widget's, a panel's, or its position) in this widget's parent's space.
    float[] EdgesOf(Transform t)
    {
        UIWidget w = t.GetComponent<UIWidget>();
        UIPanel panel = w == null ? t.GetComponent<UIPanel>() : null;
        Vector3[] corners = w != null ? w.worldCorners : panel != null ? panel.worldCorners : new[] { t.position, t.position, t.position, t.position };
        Transform parent = transform.parent;
        float[] e = { float.MaxValue, float.MinValue, float.MaxValue, float.MinValue };
        foreach (Vector3 c in corners)
        {
            Vector3 l = parent == null ? c : parent.InverseTransformPoint(c);
            e[0] = Mathf.Min(e[0], l.x); e[1] = Mathf.Max(e[1], l.x);
            e[2] = Mathf.Min(e[2], l.y); e[3] = Mathf.Max(e[3], l.y);
        }
        return e;
    }

    protected virtual void Start() { UpdateAnchors(); }
    protected virtual void Update() { UpdateAnchors(); }
}
