/*
 * Switches between ground and flight modes by sending the messages of every ActionMode entry whose
 * mode matches. Start applies the start mode only to the two toggles and sets up the video button;
 * SetGroundMode and SetFlightMode store the mode and dispatch its actions. The no-help variants
 * dispatch the actions for their own mode, then store the plain ground or flight mode.
 */
using UnityEngine;
using System;

public class FlightGroundModeController : MonoBehaviour
{
    public enum Modes
    {
        GROUND = 0,
        FLIGHT = 1,
        FLIGHTNOHELP = 2,
        GROUNDNOHELP = 3,
    }

    public bool m_hasVideoMode;
    public GameObject m_videoButton;

    public Modes m_StartMode;
    private Modes m_currentMode;

    public ActionMode[] m_actions;

    public UIToggle m_groundToggle;
    public UIToggle m_flightToggle;

    void Start()
    {
        m_currentMode = m_StartMode;
        m_videoButton.SetActive(m_hasVideoMode);
        if (m_hasVideoMode)
        {
            m_videoButton.transform.parent.GetComponent<UISprite>().width = 400;
        }
        else
        {
            m_videoButton.transform.parent.GetComponent<UISprite>().width = 400;
        }
        m_videoButton.transform.parent.GetComponent<UIGrid>().Reposition();

        // Both ground variants select the ground toggle and both flight variants the flight
        // toggle.
        switch (m_currentMode)
        {
            case Modes.GROUNDNOHELP:
                m_groundToggle.value = true;
                break;

            case Modes.GROUND:
                m_groundToggle.value = true;
                break;

            case Modes.FLIGHT:
                m_flightToggle.value = true;
                break;

            case Modes.FLIGHTNOHELP:
                m_flightToggle.value = true;
                break;
        }
    }

    //#Bulle
    public void SetGroundModeNoHelp()
    {
        m_currentMode = Modes.GROUNDNOHELP;

        foreach (ActionMode act in m_actions)
        {
            if (act.m_mode == m_currentMode)
            {
                act.m_action.SendAllMessages();
            }
        }

        // The stored mode becomes GROUND, so a later SetCurrentMode sends the ground actions, not
        // the no-help ones.
        m_currentMode = Modes.GROUND;
    }

    public void SetGroundMode()
    {
        m_currentMode = Modes.GROUND;
        SetCurrentMode();
    }

    public void SetFlightMode()
    {
        m_currentMode = Modes.FLIGHT;
        SetCurrentMode();
    }

    //#Bulle
    public void SetFlightNoHelpMode()
    {
        m_currentMode = Modes.FLIGHTNOHELP;

        foreach (ActionMode act in m_actions)
        {
            if (act.m_mode == m_currentMode)
            {
                act.m_action.SendAllMessages();
            }
        }

        m_currentMode = Modes.FLIGHT;
    }

    public void SetCurrentMode()
    {

        // Every matching entry is sent, so several actions can share one mode, and a mode with no
        // entries sends nothing.
        foreach (ActionMode act in m_actions)
        {
            if (act.m_mode == m_currentMode)
            {
                act.m_action.SendAllMessages();
            }
        }
    }
}
[Serializable]
public class ActionMode
{
    /// <summary>
    /// Pairs a mode with the sender whose messages run when that mode is dispatched.
    /// </summary>
    public FlightGroundModeController.Modes m_mode;
    public SendMessageBehaviour m_action;
}
