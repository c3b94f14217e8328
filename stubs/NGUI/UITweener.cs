// Stands in for NGUI's UITweener: the base of the tweens, moving a factor from 0 to 1 (or back) over duration seconds in the frame loop.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Style style = Style.Once;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float m_factor;
    float m_sign = 1f;

    // While enabled, the factor moves by deltaTime / duration each frame; a Once tween stops at the
    // end, disables itself and runs onFinished.
    void Update()
    {
        float f = m_factor + (duration > 0f ? Time.deltaTime / duration : 1f) * m_sign;
        if (style == Style.Loop && (f > 1f || f < 0f)) f -= Mathf.Floor(f);
        else if (style == Style.PingPong && (f > 1f || f < 0f))
        {
            f = f > 1f ? 2f - f : -f;
            m_sign = -m_sign;
        }
        if (style == Style.Once && (f >= 1f && m_sign > 0f || f <= 0f && m_sign < 0f))
        {
            m_factor = Mathf.Clamp01(f);
            OnUpdate(m_factor, true);
            enabled = false;
            UITweener prev = current;
            current = this;
            try { EventDelegate.Execute(onFinished); }
            finally { current = prev; }
            return;
        }
        m_factor = Mathf.Clamp01(f);
        OnUpdate(m_factor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    internal void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    public void Play(bool forward)
    {
        m_sign = forward ? 1f : -1f;
        enabled = true;
    }

    // Back to the start of the current direction, and the value set there.
    public void ResetToBeginning()
    {
        m_factor = m_sign < 0f ? 1f : 0f;
        OnUpdate(m_factor, false);
    }

    // The tween T on go (added when missing), restarted forward from 0 over duration.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.style = Style.Once;
        comp.duration = duration;
        comp.m_factor = 0f;
        comp.m_sign = 1f;
        comp.enabled = true;
        return comp;
    }

    // Begin's end for a zero duration: at the end value at once.
    internal void FinishIfInstant()
    {
        if (duration > 0f) return;
        m_factor = 1f;
        OnUpdate(1f, true);
        enabled = false;
    }
}
