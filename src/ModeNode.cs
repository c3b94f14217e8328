/*
 * Acts as a hub that other UI scripts hold to reach the navigation manager, the custom GPS
 * behaviour and the gyro/touch switch, and that forwards mode buttons to them. The reset button is
 * shown for GPS and flight modes and hidden for AR mode; the other mode calls leave it as it is.
 */
using UnityEngine;

public class ModeNode : MonoBehaviour {

    public NavManager m_manager;
    public CustomGpsBehaviour m_customGpsBehaviour;
    public GyroTouchSwitch m_gyroTouchSwitch;
    public GameObject _resetBt;
    // Use this for initialization
    void Start () {

        // Only logs; nothing is assigned here.
        if (m_manager == null)
        {
            Debug.LogError("ModeNode : NavManager null, associez-le au script dans l'inspector !");
        }
        if(m_customGpsBehaviour == null)
        {
            Debug.LogError("ModeNode : CustomGpsBehaviour null, associez-le au script dans l'inspector !");
        }
    }

    public void SetGpsMode()
    {
        // GPS mode goes through the custom GPS behaviour rather than the navigation manager.
        m_customGpsBehaviour.SetGpsMode();
        _resetBt.SetActive(true);
    }

    public void SetArMode()
    {
        m_manager.SetArMode(); 
        _resetBt.SetActive(false);
    }

    public void SetGalleryMode()
    {
        m_manager.SetGalleryMode();
    }

    public void SetMapMode()
    {
        m_manager.SetMapMode();
    }
    
    public void SetHomeMode()
    {
        m_manager.SetHomeMode();
    }
    
    public void SetFlightMode()
    {
        m_manager.SetFlightMode();
        _resetBt.SetActive(true);
    }
    public void SetGroundMode()
    {
        m_manager.SetGroundMode();
    }
    public CustomGpsBehaviour GetGpsCustomBehaviour() {
        return m_customGpsBehaviour;
    }

    public NavManager GetNavManager()
    {
        return m_manager;
    }

    public GyroTouchSwitch GetGyroTouchSwitch()
    {
        return m_gyroTouchSwitch;
    }
}
