/*
 * Drives groups of NGUI width and alpha tweens together. Awake writes shared start and end values
 * into every tween, then PlayTweens runs them forward and RewindTweens runs them backward. Alpha
 * durations are written at each play rather than in Awake, so forward and reverse can take
 * different times.
 */
using UnityEngine;

public class PlayTween : MonoBehaviour {

    public bool m_startOnEnable;
    public TweenWidth[] m_tweensWidth;
    public float m_tweenWidthDuration;
    public int m_fromWidth;
    public int m_toWidth;

    public TweenAlpha[] m_tweensAlpha;
    public float m_tweenAlphaDurationFoward;
    public float m_tweenAlphaDurationReverse;
    /// <summary>
    /// These are integer fields, so the alpha ends copied into the tweens are whole numbers such as
    /// 0 or 1.
    /// </summary>
    public int m_fromAlpha;
    public int m_toAlpha;

    void Awake()
    {
        foreach (TweenWidth t in m_tweensWidth)
        {

            t.to = m_toWidth;
            t.from = m_fromWidth;
            t.duration = m_tweenWidthDuration;
        }
        foreach (TweenAlpha t in m_tweensAlpha)
        {
            t.from = m_fromAlpha;
            t.to = m_toAlpha;
        }
    }

    /// <summary>
    /// Plays the tweens each time the component is enabled, when m_startOnEnable is set.
    /// </summary>
    void OnEnable()
    {
        if (m_startOnEnable)
        {
            PlayTweens();
        }

    }

    public void PlayTweens()
    {
        foreach (TweenWidth t in m_tweensWidth)
        {

            // Enabling first lets a tween that has been disabled run again.
            t.enabled = true;
            t.Play(true);
        }
        foreach (TweenAlpha t in m_tweensAlpha)
        {
            t.enabled = true;
            t.duration = m_tweenAlphaDurationFoward;
             t.Play(true);
        }
    }
    public void RewindTweens()
    {
        foreach (TweenWidth t in m_tweensWidth)
        {

            t.Play(false);
        }
        foreach (TweenAlpha t in m_tweensAlpha)
        {
            t.duration = m_tweenAlphaDurationReverse;
            t.Play(false);
        }
    }

    /// <summary>
    /// Puts every tween back at its start without playing it.
    /// </summary>
    public void SetAllTweenToStart()
    {
        foreach (TweenWidth t in m_tweensWidth)
        {

            t.ResetToBeginning();
        }
        foreach (TweenAlpha t in m_tweensAlpha)
        {
            t.ResetToBeginning();
        }
    }
}
