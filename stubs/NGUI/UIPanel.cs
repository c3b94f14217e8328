// Stands in for NGUI's UIPanel (and UIDrawCall.Clipping): the area its widgets are drawn in, clipped to a region or the whole screen.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public int depth;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    // The clipped region in the panel's space: centre (x, y) and size (z, w).
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
    // Moves the region against the panel's own moves (scrolling), so the region stays where it is.
    internal Vector2 clipOffset;

    public Transform cachedTransform { get { return transform; } }
    public GameObject cachedGameObject { get { return gameObject; } }

    // The region's size, or the screen's when the panel doesn't clip.
    public float width { get { return clipping != UIDrawCall.Clipping.None ? baseClipRegion.z : Screen.width; } }
    public float height { get { return clipping != UIDrawCall.Clipping.None ? baseClipRegion.w : Screen.height; } }

    internal Vector3 localCenter
    {
        get { return clipping != UIDrawCall.Clipping.None ? new Vector3(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y) : Vector3.zero; }
    }

    // Bottom-left, top-left, top-right, bottom-right of the region, in the world.
    public Vector3[] worldCorners
    {
        get
        {
            Vector3 c = localCenter;
            float x = width * 0.5f, y = height * 0.5f;
            return new[] {
                transform.TransformPoint(c + new Vector3(-x, -y)), transform.TransformPoint(c + new Vector3(-x, y)),
                transform.TransformPoint(c + new Vector3(x, y)), transform.TransformPoint(c + new Vector3(x, -y)) };
        }
    }

    // Moves the panel to a local position, its region staying where it was (a scroll).
    internal void MoveTo(Vector3 localPosition)
    {
        Transform t = transform;
        Vector3 d = Quaternion.Inverse(t.localRotation) * (localPosition - t.localPosition);
        Vector3 s = t.localScale;
        t.localPosition = localPosition;
        clipOffset -= new Vector2(s.x == 0f ? 0f : d.x / s.x, s.y == 0f ? 0f : d.y / s.y);
    }

    // Lays out again the anchored widgets drawn by this panel.
    public void Refresh()
    {
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) w.UpdateAnchors();
    }
}

public class UIDrawCall
{
    public enum Clipping { None, SoftClip }
}
