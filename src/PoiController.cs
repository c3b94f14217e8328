/*
 * Routes point-of-interest buttons to the navigation manager and to message senders, remembering
 * whether the visitor came from the gallery or not. That flag, set from a string by
 * SetFromGallery, decides which mode GoTo returns to and which toggle SetPoiView switches on.
 */
using UnityEngine;

public class PoiController : MonoBehaviour {

	public ModeNode m_modeNode;
	public SendMessageBehaviour goto360Mode;
    public UIToggle toggleButton3D;
    public UIToggle toggleButtonGallery;
    public SendMessageBehaviour goto3DMode;
    public SendMessageBehaviour gotoMapMode;

    public bool from_gallery = true; // 1 pour gallery, 0 pour 360  

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void GoTo()
    {
        if (from_gallery)
        {
            gotoMapMode.SendAllMessages();
        }
        else {
            goto3DMode.SendAllMessages();
        }
    }

    public void SetFromGallery(string _set)
    {
        // Only the exact string "1" sets the flag; any other value, including null, clears it.
        if (_set == "1")
        {
            from_gallery = true;
        }
        else {
            from_gallery = false;
        }
    }

    public void SetPoiView(string p_poiName)
    {
        m_modeNode.GetNavManager().SetPoiView(p_poiName);
        goto360Mode.SendAllMessages();
        if (from_gallery)
        {
            toggleButtonGallery.value = true;
        }
        else
        {
            toggleButton3D.value = true;
        }
    }

    public void SetGyro()
    {
        m_modeNode.GetGyroTouchSwitch().SetGyro();
    }

    public void SetTouch()
    {
        m_modeNode.GetGyroTouchSwitch().SetTouch();
    }
}
