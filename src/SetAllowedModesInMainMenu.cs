/*
 * Configures the main menu for the modes a scene allows. It shows or hides each mode's widget
 * group, marks the toggle of the start mode as initially active, selects the matching info display
 * and label set, then repositions the menu grids. SetAllowedWidgets is the entry point and runs
 * SetStartMode first, so the start selection is written before any widget is switched on or off.
 * StartModeController writes the start mode before calling SetAllowedWidgets. ModeWidgetList only
 * groups the widget references per mode.
 */
using UnityEngine;

public class SetAllowedModesInMainMenu : MonoBehaviour {

	public bool m_allowArMode;
	public bool m_allowFlightMode;
	public bool m_allowGroundMode;
	public bool m_allowGpsMode;
	public bool m_allowGalleryMode;
	public bool m_allowMapMode;
    public bool m_allowCredits;

    public ModeWidgetList m_widgets;

    public UIGrid[] m_gridToRefresh;

    public bool m_replaceLastButtonSprite;
    [HideInInspector]
    public NavManager.NavState m_startMode;
    public FicheInfoController m_ficheInfosController;
    public InfosDisplayController m_infosController;
    public TextsController m_textsController;

    public string m_withSprite ="bouton_parelou";
	
    public void SetAllowedWidgets()
	{
        SetStartMode();

        foreach (GameObject g in m_widgets.m_arWidgets)
		{
			g.SetActive(m_allowArMode);
		}

		foreach (GameObject g in m_widgets.m_flightWidgets)
		{
			// Flight and ground modes share one widget group, shown when either one is allowed.
			g.SetActive(m_allowFlightMode || m_allowGroundMode);
		}

        // The side menus switch between flight and ground, so they appear only when both are
        // allowed; with just one allowed, only the shared flight widgets stay.
        m_widgets.m_groundSideMenuWidget.SetActive(m_allowFlightMode && m_allowGroundMode);
        m_widgets.m_flightSideMenuWidget.SetActive(m_allowFlightMode && m_allowGroundMode);

        foreach (GameObject g in m_widgets.m_gpsWidgets)
		{
			g.SetActive(m_allowGpsMode);
		}

		foreach (GameObject g in m_widgets.m_galleryWidgets)
		{
			g.SetActive(m_allowGalleryMode);
		}

		foreach (GameObject g in m_widgets.m_mapWidgets)
		{
			g.SetActive(m_allowMapMode);
		}

        foreach (GameObject g in m_widgets.m_creditsWidgets)
        {
            g.SetActive(m_allowCredits);
        }

        // Runs after every group has been switched on or off, so each grid sees the final set of
        // widgets.
        foreach (UIGrid g in m_gridToRefresh)
		{
            g.Reposition();
            if (m_replaceLastButtonSprite)
            {
                // The last grid child takes the end sprite; an empty grid would throw here.
                Transform[] gList = g.GetChildList().ToArray();
                Debug.Log("Nombre d'item dans le menu : " + gList.Length);
                gList[gList.Length - 1].GetComponent<UISprite>().spriteName = m_withSprite;
                
            }
        }

	}

    
    public void SetStartMode()
    {


        // Each case picks the info display and label set for the mode, then walks that mode's
        // widgets and marks only the first one carrying a UIToggle as starting active. The inner
        // break leaves the foreach, the outer one the switch. A mode with no case, such as
        // poiMode, changes nothing.
        switch (m_startMode)
        {
            case NavManager.NavState.arMode:
                m_infosController.SetArInfoDisplay();
                m_textsController.selectArLabels();
                foreach (GameObject g in m_widgets.m_arWidgets)
                {
                    UIToggle toggle;
                    if ((toggle = g.GetComponent<UIToggle>()) != null)
                    {
                        // The fiche controller is called only when a toggle is found, so a group
                        // without any toggle leaves it unchanged.
                        m_ficheInfosController.SetNoFicheAvailableMode();
                        toggle.startsActive = true;
                        break;
                    }
                }
                break;
            
            // Ground mode uses the flight display, labels and widget group, the same as the
            // flightMode case.
            case NavManager.NavState.groundMode:
                m_infosController.SetFlightInfoDisplay();
                m_textsController.selectFlightLabels();
                    foreach (GameObject g in m_widgets.m_flightWidgets)
                    {
                        UIToggle toggle;
                        if ((toggle = g.GetComponent<UIToggle>()) != null)
                        {
                            m_ficheInfosController.TryDisplayFlightInfo();
                            toggle.startsActive = true;
                            break;
                        }
                    }
                break;
            case NavManager.NavState.flightMode:
                    m_infosController.SetFlightInfoDisplay();
                    m_textsController.selectFlightLabels();
                    foreach (GameObject g in m_widgets.m_flightWidgets)
                    {
                        UIToggle toggle;
                        if ((toggle = g.GetComponent<UIToggle>()) != null)
                        {
                            m_ficheInfosController.TryDisplayFlightInfo();
                            toggle.startsActive = true;
                            break;
                        }
                    }
                break;
            case NavManager.NavState.gpsMode:
                m_infosController.SetGpsInfoDisplay();
                m_textsController.selectGpsLabels();
                foreach (GameObject g in m_widgets.m_gpsWidgets)
                {
                    UIToggle toggle;
                    if ((toggle = g.GetComponent<UIToggle>()) != null)
                    {
                        m_ficheInfosController.TryDisplayGpsInfo();
                        toggle.startsActive = true;

                        break;
                    }
                }
                break;
            case NavManager.NavState.mapMode:
                m_infosController.SetMapInfoDisplay();
                m_textsController.select360Labels();
                foreach (GameObject g in m_widgets.m_mapWidgets)
                {
                    UIToggle toggle;
                    if ((toggle = g.GetComponent<UIToggle>()) != null)
                    {
                        m_ficheInfosController.SetNoFicheAvailableMode();
                        toggle.startsActive =true;
                        break;
                    }
                }
                break;
            case NavManager.NavState.galleryMode:
                m_infosController.SetGalleryInfoDisplay();
                m_textsController.selectGalleryLabels();
                foreach (GameObject g in m_widgets.m_galleryWidgets)
                {
                    // Unlike the other cases, this call sits before the toggle check, so it runs
                    // once for each widget visited, up to and including the first one with a
                    // toggle.
                    m_ficheInfosController.SetNoFicheAvailableMode();
                    UIToggle toggle;
                    if ((toggle = g.GetComponent<UIToggle>()) != null)
                    {
                        toggle.startsActive = true;
                        break;
                    }
                }
                break;

        }
        

    }
	
}

[System.Serializable]
public class ModeWidgetList
{
    public GameObject[] m_arWidgets;
    public GameObject[] m_flightWidgets;
    public GameObject[] m_groundWidgets;
    public GameObject[] m_gpsWidgets;
    public GameObject[] m_galleryWidgets;
    public GameObject[] m_mapWidgets;
    public GameObject[] m_creditsWidgets;
    public GameObject m_groundSideMenuWidget;
    public GameObject m_flightSideMenuWidget;

}
