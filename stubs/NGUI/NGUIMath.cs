// Stands in for NGUI's NGUIMath: the boxes around the widgets under a transform.
using UnityEngine;

public static class NGUIMath
{
    // The world box around the corners of the active widgets under trans (a point at trans when none).
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        return Around(trans, null);
    }

    // The same box in relativeTo's space.
    internal static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        return Around(content, relativeTo);
    }

    static Bounds Around(Transform trans, Transform space)
    {
        bool any = false;
        var b = new Bounds(space == null ? trans.position : space.InverseTransformPoint(trans.position), Vector3.zero);
        foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            foreach (Vector3 c in w.worldCorners)
            {
                Vector3 p = space == null ? c : space.InverseTransformPoint(c);
                if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
                else b.Encapsulate(p);
            }
        }
        return b;
    }
}
