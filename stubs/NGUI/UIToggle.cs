// Stands in for NGUI's UIToggle: an on/off state that runs onChange when it changes; the toggles of one group are exclusive.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    static readonly List<UIToggle> s_enabled = new List<UIToggle>();

    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool m_isActive;
    bool m_started;

    // Before Start the value is the starting one; Start applies it.
    public bool value
    {
        get { return m_started ? m_isActive : startsActive; }
        set { if (!m_started) startsActive = value; else Set(value); }
    }

    void OnEnable() { s_enabled.Add(this); }
    void OnDisable() { s_enabled.Remove(this); }

    void Start()
    {
        if (m_started) return;
        m_started = true;
        Set(startsActive);
    }

    // A click turns it on or off; one of a group is only turned on by it.
    void OnClick()
    {
        if (!enabled) return;
        if (group != 0 && value) return;
        value = !value;
    }

    void Set(bool state)
    {
        if (state == m_isActive) return;
        if (state && group != 0)
            foreach (UIToggle t in s_enabled.ToArray())
                if (t != this && t.group == group && t.m_started) t.Set(false);
        m_isActive = state;
        UIToggle prev = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = prev; }
    }
}
