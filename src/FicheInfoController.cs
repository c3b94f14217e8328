/*
 * Shows an information sheet in one of three modes (AR, flight, GPS), each with its own group of
 * child objects and its own persisted auto-display preference. Start seeds each missing preference
 * to 1 and leaves the mode at -1, meaning no sheet. The TryDisplay methods set the mode and open
 * the sheet only when its preference is 1, while the Force methods open it regardless; both switch
 * the child groups, show the close cross when auto-display is off, and write the preference back
 * from the cross state. ToggleAutoDisplayInfos flips the preference of the current mode.
 */
using UnityEngine;

/// <summary>
/// Controls the (info_ficheinfo) and his content
/// </summary>
public class FicheInfoController : MonoBehaviour {


    /// <summary>
    /// The node that contains all information (child RA, FLIGHT, GPS)
    /// </summary>
    public GameObject m_fiche;

    /// <summary>
    /// the cross to deactivate the information
    /// </summary>
    public GameObject m_croix;

    public GameObject[] m_RA;
    public GameObject[] m_Flight;
    public GameObject[] m_Gps;

    public ClickManager m_clickManager;

    /// <summary>
    /// Left at 0, so it indexes displayInfoAr; the three indexes must match the order of
    /// m_playerPrefs.
    /// </summary>
    private int m_playerPrefArIndex;
    private int m_playerPrefFlightIndex = 1;
    private int m_playerPrefGpsIndex = 2;

    /// <summary>
    /// Holds 0, 1 or 2 for the active mode, or -1 when no sheet is available; the switch statements
    /// compare against these literal values.
    /// </summary>
    private int m_currentMode = 0;

    private readonly int m_arMode = 0;
    private readonly int m_flightMode = 1;
    private readonly int m_gpsMode = 2;
    /// <summary>
    /// Order is important, ala si on rajoute en + ar , flight,gps,fiche :PlayerPref
    /// </summary>
    private string[] m_playerPrefs = {"displayInfoAr", "displayInfoFlight", "displayInfoGps"};

	// Use this for initialization
	void Start () {

        foreach (string playerPref in m_playerPrefs)
        {
            // Only missing keys are seeded, so a preference already turned off in an earlier
            // session keeps its 0.
            if (!PlayerPrefs.HasKey(playerPref))
            {
                PlayerPrefs.SetInt(playerPref, 1);
            }
        }
        // -1 makes ForceOpenningCurrentFicheInfo hide the sheet until one of the display methods
        // picks a mode.
        m_currentMode = -1;
	}

    public void DisableFicheInfos()
    {
        m_fiche.SetActive(false);
    }

    public void SetNoFicheAvailableMode()
    {
        m_currentMode = -1;
        DisableFicheInfos();
    }

    /// <summary>
    /// Enable dependendin on teh current playerpref
    /// </summary>
    public void TryDisplayArInfo()
    {
        m_currentMode = m_arMode;
        Debug.Log("TryDisplayArInfos, value : " + PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefArIndex]));
        // Auto-display is on only when the stored value is exactly 1; any other value hides the
        // sheet, though the mode stays set so a later force open or toggle acts on AR.
        if (PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefArIndex]) == 1)
        {
            SetArContent();
            m_fiche.SetActive(true);
            m_clickManager.UseficheInfoIgnoreZone();
        }
        else
        {
            DisableFicheInfos();
        }
    }

    public void TryDisplayFlightInfo()
    {
        m_currentMode = m_flightMode;
        Debug.Log("TryDisplayFlightInfo, value : " + PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefFlightIndex]));
        if (PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefFlightIndex]) == 1)
        {
            SetFlightContent();
            m_fiche.SetActive(true);
            m_clickManager.UseficheInfoIgnoreZone();
        }
        else
        {
            DisableFicheInfos();
        }
    }

    public void TryDisplayGpsInfo()
    {
        m_currentMode = m_gpsMode;
        Debug.Log("TryDisplayGpsInfo, value : " + PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefGpsIndex]));
        if (PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefGpsIndex]) == 1)
        {
            SetGpsContent();
            m_fiche.SetActive(true);
            m_clickManager.UseficheInfoIgnoreZone();
        }
        else
        {
            DisableFicheInfos();
        }
    }

    /// <summary>
    /// Opens the AR sheet whatever the stored preference; the cross then shows when that preference
    /// is off.
    /// </summary>
    public void ForceArInfo()
    {
        m_currentMode = m_arMode;
        SetArContent();
        m_fiche.SetActive(true);
        m_clickManager.UseficheInfoIgnoreZone();
    }

    public void ForceFlightInfo()
    {
        m_currentMode = m_flightMode;
        SetFlightContent();
        m_fiche.SetActive(true);
        m_clickManager.UseficheInfoIgnoreZone();
    }

    public void ForceGpsInfo()
    {
        m_currentMode = m_gpsMode;
        SetGpsContent();
        m_fiche.SetActive(true);
        m_clickManager.UseficheInfoIgnoreZone();
    }

    public void ForceOpenningCurrentFicheInfo()
    {
        // Reopens the sheet for the last mode chosen; mode -1 or any other value just hides it.
        switch (m_currentMode)
        {
            case 0:
                ForceArInfo();
                 break;

            case 1:
                ForceFlightInfo();
                 break;


            case 2:
                ForceGpsInfo();
                break;

            default:
                DisableFicheInfos();
                break;

        }
    }

    private void SetArContent()
    {
        // Exactly one of the three groups ends up active, so content from a previous mode does not
        // remain visible.
        foreach (GameObject go in m_RA)
        {
            go.SetActive(true);
        }

        foreach (GameObject go in m_Flight)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in m_Gps)
        {
            go.SetActive(false);
        }
        SetCrossAccordingToMode();
    }

    private void SetFlightContent()
    {
        foreach (GameObject go in m_RA)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in m_Flight)
        {
            go.SetActive(true);
        }

        foreach (GameObject go in m_Gps)
        {
            go.SetActive(false);
        }
        SetCrossAccordingToMode();
    }

    private void SetGpsContent()
    {
        foreach (GameObject go in m_RA)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in m_Flight)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in m_Gps)
        {
            go.SetActive(true);
        }

        SetCrossAccordingToMode();

    }

    private void SetCrossAccordingToMode()
    {
        if (IsCrossDisplayedForActiveMode())
        {
            m_croix.SetActive(true);
        }
        else
        {
            m_croix.SetActive(false);
        }

        // Saving reads the cross's own state, so a hidden panel does not change the preference.
        SavePlayerPrefAccordingToMode();
    }

    private bool IsCrossDisplayedForActiveMode()
    {
        // Any mode other than 0, 1 or 2 leaves pref at 0, so the method reports the cross as
        // displayed.
        int pref = 0;
        switch (m_currentMode)
        {
            case 0:
                pref = PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefArIndex]);
                break;

            case 1:
                pref = PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefFlightIndex]);
                break;

            case 2:
                pref = PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefGpsIndex]);
                break;

        }
        Debug.Log("IsDisplayedForActiveMode : Value : " + !(pref == 1));
        // The cross is shown when auto-display is off: a stored 1 returns false, anything else
        // true.
        return !(pref == 1);
    }

    public void ToggleAutoDisplayInfos()
    {
        int pref = 0;
        switch (m_currentMode)
        {
            case 0:
                pref = PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefArIndex]);
               // Flips a stored 1 to 0 and any other value to 1.
               PlayerPrefs.SetInt(m_playerPrefs[m_playerPrefArIndex], (pref == 1) ? 0 : 1);
                break;

            case 1:
                pref = PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefFlightIndex]);
               PlayerPrefs.SetInt(m_playerPrefs[m_playerPrefFlightIndex], (pref == 1) ? 0 : 1);
                break;

            case 2:
                pref = PlayerPrefs.GetInt(m_playerPrefs[m_playerPrefGpsIndex]);
               PlayerPrefs.SetInt(m_playerPrefs[m_playerPrefGpsIndex], (pref == 1) ? 0 : 1);
                 break;


        }

        // Refreshing the cross from the new value also writes that same value back through
        // SavePlayerPrefAccordingToMode; with mode -1 nothing is stored.
        SetCrossAccordingToMode();
    }

    public void SavePlayerPrefAccordingToMode()
    {
        // A visible cross means auto-display is off and maps to 0, a hidden one to 1, matching the
        // rule in IsCrossDisplayedForActiveMode.
        int value = (m_croix.activeSelf) ? 0 : 1;

        switch (m_currentMode)
        {
            case 0:Debug.Log("Save :" + value + " in : Ar Playerpref");
                PlayerPrefs.SetInt(m_playerPrefs[m_playerPrefArIndex], value);
                break;

            case 1:
                Debug.Log("Save :" + value + " in : Flight Playerpref");
                PlayerPrefs.SetInt(m_playerPrefs[m_playerPrefFlightIndex], value);
                break;

            case 2:
                Debug.Log("Save :" + value + " in : GPS Playerpref");
                PlayerPrefs.SetInt(m_playerPrefs[m_playerPrefGpsIndex], value);
                break;
        }
    }
}
