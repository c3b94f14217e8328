// Stands in for NGUI's UICenterOnChild: springs the scroll view's panel so that a child sits at the centre of its region.
using UnityEngine;

/// <summary>
/// CenterOn springs the parent panel to bring the target to its region centre, except along axes
/// its scroll view can't move.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;
    GameObject m_centeredObject;

    public GameObject centeredObject { get { return m_centeredObject; } }

    public void CenterOn(Transform target)
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel == null || target == null) return;
        m_centeredObject = target.gameObject;
        Transform pt = panel.cachedTransform;
        Vector3 offset = pt.InverseTransformPoint(target.position) - panel.localCenter;
        UIScrollView sv = panel.GetComponent<UIScrollView>();
        if (sv != null)
        {
            if (!sv.canMoveHorizontally) offset.x = 0f;
            if (!sv.canMoveVertically) offset.y = 0f;
        }
        offset.z = 0f;
        Vector3 to = pt.localPosition - pt.localRotation * Vector3.Scale(offset, pt.localScale);
        SpringPanel.Begin(panel.cachedGameObject, to, springStrength).onFinished = onFinished;
    }
}
