/*
 * Shows or hides a single info object as the app switches mode. Each Set…InfoDisplay method
 * activates m_infos when that mode's flag is true and deactivates it otherwise.
 */
using UnityEngine;

public class InfosDisplayController : MonoBehaviour {
    public GameObject m_infos;
    public bool m_availableInArMode          = false;
    public bool m_availableInMapMode         = false;
    public bool m_availableInGalleryMode     = false;
    public bool m_availableIn360Mode         = false;

    /// <summary>
    /// These three modes show the infos by default, unlike the four flags above.
    /// </summary>
    public bool m_availableInFlightMode         = true;
    public bool m_availableInPedestrianMode     = true;
    public bool m_availableInGpsMode            = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetArInfoDisplay()
    {
        m_infos.SetActive(m_availableInArMode);
    }

    public void SetFlightInfoDisplay()
    {
        m_infos.SetActive(m_availableInFlightMode);
    }

    public void SetGpsInfoDisplay()
    {
        m_infos.SetActive(m_availableInGpsMode);
    }

    public void SetPedestrianInfoDisplay()
    {
        m_infos.SetActive(m_availableInPedestrianMode);
    }

    public void SetGalleryInfoDisplay()
    {
        m_infos.SetActive(m_availableInGalleryMode);
    }

    public void SetMapInfoDisplay()
    {
        m_infos.SetActive(m_availableInMapMode);
    }
}
