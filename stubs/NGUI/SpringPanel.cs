// Stands in for NGUI's SpringPanel: moves a panel to a local position over the frames, as a spring, then tells onFinished.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    // Each frame closes the part 1 - e^(-strength * dt) of the distance left, and ends within 0.01.
    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
        bool done = (after - target).sqrMagnitude < 0.0001f;
        if (done) after = target;
        GetComponent<UIPanel>().MoveTo(after);
        if (!done) return;
        enabled = false;
        if (onFinished != null) onFinished();
    }
}
