// Stands in for NGUI's UIScrollView: the widgets under a clipping panel, which can move where they overflow its region.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    // The content's box in the panel's space.
    Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    public bool canMoveHorizontally { get { return bounds.size.x > panel.width + 0.001f; } }
    public bool canMoveVertically { get { return bounds.size.y > panel.height + 0.001f; } }

    // Scrolls back to the start: the content's top-left corner at the region's top-left, on the axes that can move.
    public void ResetPosition()
    {
        UIPanel p = panel;
        Bounds b = bounds;
        Vector3 c = p.localCenter;
        Vector3 d = Vector3.zero;
        if (canMoveHorizontally) d.x = b.min.x - (c.x - p.width * 0.5f);
        if (canMoveVertically) d.y = b.max.y - (c.y + p.height * 0.5f);
        Transform t = transform;
        p.MoveTo(t.localPosition - t.localRotation * Vector3.Scale(d, t.localScale));
    }
}
