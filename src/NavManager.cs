using UnityEngine;

/// <summary>
/// Inspector groups of the objects each mode shows, like ModeWidgetList for the menu; an object
/// listed for several modes stays shown in each of them.
/// </summary>
[System.Serializable]
public class NavModeObjects
{
    public GameObject[] m_arObjects = new GameObject[0];
    public GameObject[] m_flightObjects = new GameObject[0];
    public GameObject[] m_groundObjects = new GameObject[0];
    public GameObject[] m_gpsObjects = new GameObject[0];
    public GameObject[] m_galleryObjects = new GameObject[0];
    public GameObject[] m_mapObjects = new GameObject[0];
    public GameObject[] m_poiObjects = new GameObject[0];
    public GameObject[] m_homeObjects = new GameObject[0];
}

/// <summary>
/// Keeps the current viewing mode: it starts in startState once every Awake has run, leaving the
/// POIs to turn off in their own Start, then each Set*Mode shows that mode's objects and hides the
/// other modes' ones.
/// </summary>
public class NavManager : MonoBehaviour {

    public enum NavState { arMode, flightMode, groundMode, galleryMode, gpsMode, mapMode, poiMode, homeMode }
    public enum LoadingState { LOADING, READY }

    public NavState startState;
    public NavModeObjects m_objects = new NavModeObjects();

    /// <summary>
    /// The AR target; it carries the TrackableEventMessageHandler that other scripts add to.
    /// </summary>
    public GameObject trackable;

    /// <summary>
    /// The 360 views that SetPoiView chooses from by name.
    /// </summary>
    public PoiBehaviour[] m_pois = new PoiBehaviour[0];

    /// <summary>
    /// In GPS mode the GPS camera is kept meshHeightOffset above the collision mesh under it when
    /// clampGpsToCollisionMesh is set.
    /// </summary>
    public bool clampGpsToCollisionMesh;
    public float meshHeightOffset = 1.65f;
    public Transform gpsCamera;
    public Collider collisionMesh;

    private NavState m_state;
    private LoadingState m_loadingState = LoadingState.LOADING;

    public NavState State
    {
        get { return m_state; }
    }

    public LoadingState Loading
    {
        get { return m_loadingState; }
    }

    void Start()
    {
        SetState(startState);
        m_loadingState = LoadingState.READY;
    }

    void LateUpdate()
    {
        if (m_state != NavState.gpsMode || !clampGpsToCollisionMesh || gpsCamera == null || collisionMesh == null)
        {
            return;
        }
        Vector3 position = gpsCamera.position;
        Ray down = new Ray(new Vector3(position.x, collisionMesh.bounds.max.y + 1f, position.z), Vector3.down);
        RaycastHit hit;
        if (collisionMesh.Raycast(down, out hit, Mathf.Infinity))
        {
            position.y = hit.point.y + meshHeightOffset;
            gpsCamera.position = position;
        }
    }

    public void SetArMode()
    {
        SetState(NavState.arMode);
    }

    public void SetFlightMode()
    {
        SetState(NavState.flightMode);
    }

    public void SetGroundMode()
    {
        SetState(NavState.groundMode);
    }

    public void SetGpsMode()
    {
        SetState(NavState.gpsMode);
    }

    public void SetGalleryMode()
    {
        SetState(NavState.galleryMode);
    }

    public void SetMapMode()
    {
        SetState(NavState.mapMode);
    }

    public void SetHomeMode()
    {
        SetState(NavState.homeMode);
    }

    /// <summary>
    /// Enters the 360 view of the POI with that name; the other POIs are hidden.
    /// </summary>
    public void SetPoiView(string p_poiName)
    {
        SetState(NavState.poiMode);
        foreach (PoiBehaviour poi in m_pois)
        {
            if (poi.name == p_poiName)
            {
                poi.ShowPoi();
            }
        }
    }

    void SetState(NavState p_state)
    {
        m_state = p_state;
        foreach (PoiBehaviour poi in m_pois)
        {
            if (poi.isOn && m_loadingState == LoadingState.READY)
            {
                poi.HidePoi();
            }
        }
        GameObject[] shown = GetObjects(p_state);
        foreach (NavState mode in System.Enum.GetValues(typeof(NavState)))
        {
            foreach (GameObject g in GetObjects(mode))
            {
                if (System.Array.IndexOf(shown, g) < 0)
                {
                    g.SetActive(false);
                }
            }
        }
        foreach (GameObject g in shown)
        {
            g.SetActive(true);
        }
    }

    GameObject[] GetObjects(NavState p_state)
    {
        switch (p_state)
        {
            case NavState.arMode: return m_objects.m_arObjects;
            case NavState.flightMode: return m_objects.m_flightObjects;
            case NavState.groundMode: return m_objects.m_groundObjects;
            case NavState.gpsMode: return m_objects.m_gpsObjects;
            case NavState.galleryMode: return m_objects.m_galleryObjects;
            case NavState.mapMode: return m_objects.m_mapObjects;
            case NavState.poiMode: return m_objects.m_poiObjects;
            default: return m_objects.m_homeObjects;
        }
    }
}
