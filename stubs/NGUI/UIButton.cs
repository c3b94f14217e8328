// Stands in for NGUI's UIButton: runs onClick when clicked, and tints its target's widget while pressed.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;
    [SerializeField] Color m_defaultColor;
    [SerializeField] bool m_defaultSet;

    GameObject target { get { return tweenTarget != null ? tweenTarget : gameObject; } }

    // The colour the target has when the button is at rest: its widget's colour until a script sets it.
    public Color defaultColor
    {
        get
        {
            if (!m_defaultSet)
            {
                UIWidget w = target.GetComponent<UIWidget>();
                m_defaultColor = w != null ? w.color : Color.white;
                m_defaultSet = true;
            }
            return m_defaultColor;
        }
        set { m_defaultColor = value; m_defaultSet = true; }
    }

    // The rest colour is taken when the button wakes, before anything tints the target.
    void Awake() { Color c = defaultColor; }

    // NGUI's input sends OnPress and OnClick to the object under the finger.
    void OnPress(bool isPressed)
    {
        if (enabled) TweenColor.Begin(target, duration, isPressed ? pressed : defaultColor);
    }

    void OnClick()
    {
        if (!enabled) return;
        UIButton prev = current;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = prev; }
    }
}
