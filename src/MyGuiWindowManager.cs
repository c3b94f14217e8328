using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Says which button of which message window was pressed.
/// </summary>
public class WindowManagerEvent : EventArgs
{
    public int windowID;
    public MyGuiWindowManager.WindowBtnState buttonState;
}

/// <summary>
/// Draws the message windows centred on the screen, in the order they were created, and reports
/// each button press to onButtonWindowChanged; the callers remove the windows themselves. A press
/// goes to the windows from the top one down and stops at the first one it lands in, so the
/// windows that one covers do not get it.
/// </summary>
public class MyGuiWindowManager : MonoBehaviour {

    public enum WindowType { normal, okBtn, YesNoBtn }
    public enum WindowBtnState { Ok, Yes, No }

    private class MessageWindow
    {
        public int id;
        public Vector2 size;
        public string title;
        public string text;
        public WindowType type;
    }

    private static MyGuiWindowManager ms_instance;

    public GUISkin skin;
    public int depth = -20;
    public Vector2 buttonSize = new Vector2(100f, 40f);
    public string okText = "OK";
    public string yesText = "Oui";
    public string noText = "Non";

    public event EventHandler<WindowManagerEvent> onButtonWindowChanged;

    private List<MessageWindow> m_windows = new List<MessageWindow>();

    public static MyGuiWindowManager instance
    {
        get { return ms_instance; }
    }

    void Awake()
    {
        ms_instance = this;
    }

    void OnDestroy()
    {
        if (ms_instance == this)
        {
            ms_instance = null;
        }
    }

    /// <summary>
    /// A window created again with the same id replaces the old one.
    /// </summary>
    public void createMessageWindow(int p_id, Vector2 p_size, string p_title, string p_text, WindowType p_type)
    {
        removeWindow(p_id);
        m_windows.Add(new MessageWindow() { id = p_id, size = p_size, title = p_title, text = p_text, type = p_type });
    }

    public void removeWindow(int p_id)
    {
        m_windows.RemoveAll(delegate(MessageWindow w) { return w.id == p_id; });
    }

    public void removeAllWindow()
    {
        m_windows.Clear();
    }

    void OnGUI()
    {
        if (skin != null)
        {
            GUI.skin = skin;
        }
        GUI.depth = depth;
        MessageWindow[] windows = m_windows.ToArray();
        if (Event.current.type != EventType.Repaint)
        {
            Array.Reverse(windows);
        }
        foreach (MessageWindow w in windows)
        {
            Rect rect = new Rect((Screen.width - w.size.x) / 2f, (Screen.height - w.size.y) / 2f, w.size.x, w.size.y);
            GUI.Box(rect, w.title);
            float top = rect.y + 30f;
            float bottom = rect.yMax - buttonSize.y - 10f;
            GUI.Label(new Rect(rect.x + 10f, top, rect.width - 20f, (w.type == WindowType.normal ? rect.yMax - 10f : bottom) - top), w.text);
            if (w.type == WindowType.okBtn)
            {
                if (GUI.Button(new Rect(rect.center.x - buttonSize.x / 2f, bottom, buttonSize.x, buttonSize.y), okText))
                {
                    raise(w.id, WindowBtnState.Ok);
                }
            }
            else if (w.type == WindowType.YesNoBtn)
            {
                if (GUI.Button(new Rect(rect.center.x - buttonSize.x - 5f, bottom, buttonSize.x, buttonSize.y), yesText))
                {
                    raise(w.id, WindowBtnState.Yes);
                }
                if (GUI.Button(new Rect(rect.center.x + 5f, bottom, buttonSize.x, buttonSize.y), noText))
                {
                    raise(w.id, WindowBtnState.No);
                }
            }
            if (Event.current.type == EventType.MouseDown && rect.Contains(Event.current.mousePosition))
            {
                break;
            }
        }
    }

    void raise(int p_id, WindowBtnState p_state)
    {
        if (onButtonWindowChanged != null)
        {
            onButtonWindowChanged(this, new WindowManagerEvent() { windowID = p_id, buttonState = p_state });
        }
    }
}
