using UnityEngine;

/// <summary>
/// Switches the 360 camera between following the device (OrientationMB) and touch look (TouchLook).
/// </summary>
public class GyroTouchSwitch : MonoBehaviour {

    public OrientationMB m_gyro;
    public TouchLook m_touch;

    public void SetGyro()
    {
        m_touch.enabled = false;
        m_gyro.enabled = true;
    }

    public void SetTouch()
    {
        m_gyro.enabled = false;
        m_touch.enabled = true;
    }
}
