/*
 * Chooses the mode the app starts in and passes that choice to the other controllers in two steps.
 * SetSelectedMode writes the mode into the navigation manager's start state and the menu setup,
 * and for flight or ground also into the flight/ground controller, then rebuilds the menu through
 * SetAllowedWidgets. Start then fires the start messages configured for that mode. Awake runs the
 * first step and Unity calls Start once afterwards, while SetFlightMode and SetArMode run both
 * steps again whenever called. SendMessageStartMode holds one message sender per mode.
 */
using UnityEngine;

public class StartModeController : MonoBehaviour {

	public ModeNode m_modeNode;
    public SetAllowedModesInMainMenu m_setAllowedModesInMainMenu;
    public FlightGroundModeController m_flightGroundModeController;
    
    public NavManager.NavState startMode;
    public SendMessageStartMode sendMessagesStartMode;

    // Use this for initialization
    void Awake () {
        // Awake runs before any Start in the scene, so the start state and menu are in place
        // before the start messages go out.
        SetSelectedMode();
    }

    public void SetFlightMode()
    {
        startMode = NavManager.NavState.flightMode;
        SetSelectedMode();
        // Start is public and called directly here to fire the messages for the new mode at once;
        // Unity's own call happens only once.
        Start();
    }

    public void SetArMode()
    {
        startMode = NavManager.NavState.arMode;
        SetSelectedMode();
        Start();
    }

    void SetSelectedMode()
    {
        switch (startMode)
        {
            case NavManager.NavState.arMode:
                m_modeNode.GetNavManager().startState = NavManager.NavState.arMode;
                m_setAllowedModesInMainMenu.m_startMode = NavManager.NavState.arMode;
                break;
            case NavManager.NavState.flightMode:
                // Only flight and ground also set the flight/ground controller's starting mode.
                m_flightGroundModeController.m_StartMode = FlightGroundModeController.Modes.FLIGHT;
                m_modeNode.GetNavManager().startState = NavManager.NavState.flightMode;
                m_setAllowedModesInMainMenu.m_startMode = NavManager.NavState.flightMode;
                break;
            case NavManager.NavState.groundMode:
                m_flightGroundModeController.m_StartMode = FlightGroundModeController.Modes.GROUND;
                m_modeNode.GetNavManager().startState = NavManager.NavState.groundMode;
                m_setAllowedModesInMainMenu.m_startMode = NavManager.NavState.groundMode;
                break;
            case NavManager.NavState.galleryMode:
                m_modeNode.GetNavManager().startState = NavManager.NavState.galleryMode;
                m_setAllowedModesInMainMenu.m_startMode = NavManager.NavState.galleryMode;
                break;
            case NavManager.NavState.gpsMode:
                m_modeNode.GetNavManager().startState = NavManager.NavState.gpsMode;
                m_setAllowedModesInMainMenu.m_startMode = NavManager.NavState.gpsMode;
                break;
            case NavManager.NavState.mapMode:
                m_modeNode.GetNavManager().startState = NavManager.NavState.mapMode;
                m_setAllowedModesInMainMenu.m_startMode = NavManager.NavState.mapMode;
                break;
            // poiMode is stored as mapMode in both targets, but startMode itself stays poiMode, so
            // Start finds no matching case and sends nothing.
            case NavManager.NavState.poiMode:
                Debug.LogWarning("StartModeController:SetSelectedMode() : Le mode PoiMode est en fait le mode MapMode");
                m_modeNode.GetNavManager().startState = NavManager.NavState.mapMode;
                m_setAllowedModesInMainMenu.m_startMode = NavManager.NavState.mapMode;
                break;

        }
        // Runs for every start mode, including values with no case above.
        m_setAllowedModesInMainMenu.SetAllowedWidgets();
    }

    public void Start()
    {
        switch (startMode)
        {
            case NavManager.NavState.arMode:
                sendMessagesStartMode.m_StartModeArMode.SendAllMessages();
                break;
            case NavManager.NavState.flightMode:
                sendMessagesStartMode.m_StartModeFlightMode.SendAllMessages();
                break;
            case NavManager.NavState.groundMode:
                sendMessagesStartMode.m_StartModeGroundMode.SendAllMessages();
                break;
            case NavManager.NavState.galleryMode:
                sendMessagesStartMode.m_StartModeGalleryMode.SendAllMessages();
                break;
            case NavManager.NavState.gpsMode:
                sendMessagesStartMode.m_StartModeGpsMode.SendAllMessages();
                break;
            case NavManager.NavState.mapMode:
                sendMessagesStartMode.m_StartModeMapMode.SendAllMessages();
                break;

        }
    }
}

[System.Serializable]
public class SendMessageStartMode
{
    public SendMessageBehaviour m_StartModeArMode;
    public SendMessageBehaviour m_StartModeFlightMode;
    public SendMessageBehaviour m_StartModeGroundMode;
    public SendMessageBehaviour m_StartModeGpsMode;
    public SendMessageBehaviour m_StartModeGalleryMode;
    public SendMessageBehaviour m_StartModeMapMode;
}
