/*
 * Lets the user hand-adjust a GPS placement while NavManager is in gpsMode. Each LateUpdate,
 * gpsState picks one target for the axis from m_gpsPosController: the horizontal position of
 * customGpsStartPoint, a vertical offset (meshHeightOffset or the local y), or the yaw of
 * arGameObject. After the update, ResetAxis is called. SetGpsMode either queues the restore window
 * when saved values exist or resets the offsets. SetGpsDone writes the offsets to PlayerPrefs, and
 * ReadPlayerPref applies them back. Leaving gpsMode makes the component disable itself, and
 * OnDisable then resets the offsets to zero and identity and restores the height captured in
 * Start.
 */
using UnityEngine;

public class CustomGpsBehaviour : MonoBehaviour
{
    public NavManager manager;
    public GpsManagerDist gpsManager;
    public GpsPositionningController m_gpsPosController;
    public Camera camera360;

    public Transform customGpsStartPoint;
    public Transform gpsDummyPoint;
    public Transform arGameObject;

    public enum GpsMenuState { none, position, hauteur, rotation };
    /// <summary>
    /// Chooses which update LateUpdate runs. It defaults to none, the first enum member, and in
    /// that state nothing is moved.
    /// </summary>
    GpsMenuState gpsState;

    /// <summary>
    /// The clamp in UpdateCustomPosition applies to the full local position, y included. For
    /// example, a local position of (400, 0, 400) has a magnitude of about 565.7 and is scaled back
    /// to about (353.6, 0, 353.6).
    /// </summary>
    public float gpsPositionRaduisLimit = 500f;
    public Limit gpsHauteurLimit = new Limit(-100f, 100f);
    public Limit gpsRotationLimit = new Limit(-180, 180);

    /// <summary>
    /// Speeds are per second, because each is multiplied by the axis and Time.deltaTime. For
    /// example, an axis of 1 with maxRotationSpeed 10 at a deltaTime of 0.02 gives 0.2 degrees in
    /// that frame.
    /// </summary>
    public float maxPositionSpeed = 1f;
    public float maxHauteurSpeed = .5f;
    public float maxRotationSpeed = 10f;

    public GUISkin guiSkin;
    public bool showDebugInfo = false;
    public TelletiaUiRect area;
    public Vector2 guiSize = new Vector2(30f, 200f);
    public string labelStyle = "label";
    public string buttonStyle = "button";
    public string sliderStyle = "verticalSlider";

    public WindowsController m_windowsController;
    public GotoNextBehaviour m_gotoRestoreWindow;

    public TelletiaUiManager uiManager;

    /// <summary>
    /// This is the meshHeightOffset seen in Start, and resetCustomGps puts it back.
    /// </summary>
    private float initialHeight;

    // Use this for initialization
    void Start()
    {
        initialHeight = manager.meshHeightOffset;
    }

    void OnDisable()
    {
        // This also runs when LateUpdate sets enabled to false, so any adjustment not written by
        // SetGpsDone is discarded.
        resetCustomGps();
    }

    void LateUpdate()
    {
        if (manager.State != NavManager.NavState.gpsMode)
        {
            //Disable Script

            SetGpsNone();


            // The GpsAccuracyGuiText is looked up on this same GameObject and switched off,
            // together with the calibration flag on the controller.
            GpsAccuracyGuiText text = gameObject.GetComponent<GpsAccuracyGuiText>();
            text.enabled = false;
            m_gpsPosController.IsNotCalibrating();

            // Disabling triggers OnDisable, which resets the offsets, and Update-style callbacks
            // stop until SetGpsMode re-enables the component.
            enabled = false;
            return;
        }

        if (gpsState == GpsMenuState.position)
        {
            UpdateCustomPosition();
        }
        else if (gpsState == GpsMenuState.hauteur)
        {
            UpdateCustomHauteur();
        }
        else if (gpsState == GpsMenuState.rotation)
        {
            UpdateCustomRotation();
        }

        // This runs on every gps-mode frame, after whichever update has read Axis, including
        // frames in the none state.
        m_gpsPosController.ResetAxis();
    }

    void OnGUI()
    {


        if (showDebugInfo)
        {
            if (uiManager != null)
            {
                // uiManager is optional, and the panel is drawn without it.
                uiManager.setUiMatrix();
            }

            GUILayout.BeginArea(area.uiRect);
            GUILayout.BeginVertical(GUI.skin.box);
            // This shows the quaternion's y component, not an angle in degrees.
            GUILayout.Label("Model CustomRotation : " + arGameObject.localRotation.y.ToString("G5"));
            GUILayout.Label("gpsStartPoint Global Pos : " + customGpsStartPoint.position.ToString("G5"));
            GUILayout.Label("gpsStartPoint Local Pos : " + customGpsStartPoint.localPosition.ToString("G5"));
            GUILayout.Label("gpsStartPoint Global Euler Rot : " + customGpsStartPoint.rotation.eulerAngles.ToString("G5"));
            GUILayout.Label("gpsStartPoint Local Euler Rot : " + customGpsStartPoint.localRotation.eulerAngles.ToString("G5"));

            GUILayout.Label("gpsDummyPoint Global Pos : " + gpsDummyPoint.position.ToString("G5"));
            GUILayout.Label("gpsDummyPoint Local Pos : " + gpsDummyPoint.localPosition.ToString("G5"));
            // This is the dummy point expressed in arGameObject's local space, so it includes that
            // object's rotation and scale. The next line reports its length.
            GUILayout.Label("Position From Model : " + arGameObject.InverseTransformPoint(gpsDummyPoint.position).ToString("G5"));
            GUILayout.Label("Distance From Model : " + arGameObject.InverseTransformPoint(gpsDummyPoint.position).magnitude.ToString("G5"));
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }

    public void SetGpsMode()
    {
        enabled = true;
        Debug.Log("Set Gps Mode");
        manager.SetGpsMode();

        // When saved values exist, the offsets and gpsState are left as they are here. Applying
        // the saved values is done through the public ReadPlayerPref, not from this method.
        if (hasPlayerPref())
        {
            Debug.Log("Find Player Pref");
            displayRestoreWindows();
        }
        else
        {
            gpsState = GpsMenuState.none;
            resetCustomGps();
        }




    }

    public void SetGpsPositionMode()
    {
        gpsState = GpsMenuState.position;
    }

    public void SetGpsHauteurMode()
    {
        gpsState = GpsMenuState.hauteur;
    }

    public void SetGpsRotationMode()
    {
        gpsState = GpsMenuState.rotation;
    }

    public void SetGpsDone()
    {
        gpsState = GpsMenuState.none;
        WritePlayerPref();
    }

    public void SetGpsNone()
    {
        gpsState = GpsMenuState.none;
    }

    void WritePlayerPref()
    {

        // The rotation is stored as four raw quaternion components and read back unchanged by
        // ReadPlayerPref.
        PlayerPrefs.SetFloat("Custom_gpsQuaternionX", customGpsStartPoint.localRotation.x);
        PlayerPrefs.SetFloat("Custom_gpsQuaternionY", customGpsStartPoint.localRotation.y);
        PlayerPrefs.SetFloat("Custom_gpsQuaternionZ", customGpsStartPoint.localRotation.z);
        PlayerPrefs.SetFloat("Custom_gpsQuaternionW", customGpsStartPoint.localRotation.w);

        PlayerPrefs.SetFloat("Custom_gpsPositionX", customGpsStartPoint.localPosition.x);
        // With clamping, the Y slot holds meshHeightOffset instead of the local y. ReadPlayerPref
        // reverses this by copying that slot back into meshHeightOffset.
        if (manager.clampGpsToCollisionMesh)
        {
            PlayerPrefs.SetFloat("Custom_gpsPositionY", manager.meshHeightOffset);
        }
        else
        {
            PlayerPrefs.SetFloat("Custom_gpsPositionY", customGpsStartPoint.localPosition.y);
        }

        PlayerPrefs.SetFloat("Custom_gpsPositionZ", customGpsStartPoint.localPosition.z);
        // eulerAngles.y is stored in the 0 to 360 range, and Quaternion.Euler accepts it as is on
        // reading.
        PlayerPrefs.SetFloat("Custom_gpsCustomRotation", arGameObject.localRotation.eulerAngles.y);

        Debug.Log("Saved player pref for gps location");


    }

    bool hasPlayerPref()
    {

        // Only the X and Y position keys are checked. Any other missing key is read by GetFloat as
        // 0.
        if (PlayerPrefs.HasKey("Custom_gpsPositionX") && PlayerPrefs.HasKey("Custom_gpsPositionY"))
        {
            Debug.Log("Found player prefs for gps location");
            return true;
        }
        else
        {
            Debug.Log("Did not find player prefs for gps location");
            return false;
        }
    }

    public bool ReadPlayerPref()
    {

        Debug.Log("Attempt to read player pref for gps location");

        if (!hasPlayerPref())
        {
            return false;
        }


        customGpsStartPoint.localRotation = new Quaternion(
            PlayerPrefs.GetFloat("Custom_gpsQuaternionX"),
            PlayerPrefs.GetFloat("Custom_gpsQuaternionY"),
            PlayerPrefs.GetFloat("Custom_gpsQuaternionZ"),
            PlayerPrefs.GetFloat("Custom_gpsQuaternionW"));

        customGpsStartPoint.localPosition = new Vector3(
            PlayerPrefs.GetFloat("Custom_gpsPositionX"),
            PlayerPrefs.GetFloat("Custom_gpsPositionY"),
            PlayerPrefs.GetFloat("Custom_gpsPositionZ"));


        if (manager.clampGpsToCollisionMesh)
        {
            // The restored y also stays in localPosition.y, so in this case the same value ends up
            // in both places.
            manager.meshHeightOffset = customGpsStartPoint.localPosition.y;
        }

        arGameObject.localRotation = Quaternion.Euler(
            0f,
            PlayerPrefs.GetFloat("Custom_gpsCustomRotation"),
            0f);

        return true;
    }

    void displayRestoreWindows()
    {
        m_windowsController.AddWindow(m_gotoRestoreWindow);
    }


    void UpdateCustomPosition()
    {
        // For example, an Axis of (1, 0) with maxPositionSpeed 1 at a deltaTime of 0.016 moves
        // 0.016 units.
        Vector2 analogInput = m_gpsPosController.Axis * maxPositionSpeed * Time.deltaTime;

        Debug.Log("UpdateCustomPosition Axis : " + m_gpsPosController.Axis.ToString());

        // Axis x maps to the camera's right and Axis y to its forward. The vertical part is then
        // removed, so a pitched camera gives a shorter step. At 45 degrees down, a forward step of
        // 0.016 becomes about (0, -0.0113, 0.0113) and flattens to (0, 0, 0.0113).
        Vector3 forward = camera360.transform.TransformDirection(analogInput.x, 0, analogInput.y);
        Vector3 ProjForward = forward - Vector3.Dot(Vector3.up, forward) * Vector3.up;

        // The step is added in world space but clamped in local space, which keeps the point
        // within the radius of its parent's origin.
        customGpsStartPoint.position += ProjForward;
        customGpsStartPoint.localPosition = Vector3.ClampMagnitude(customGpsStartPoint.localPosition, gpsPositionRaduisLimit);
    }


    void UpdateCustomHauteur()
    {
        float verticalAxis = m_gpsPosController.Axis.y * maxHauteurSpeed * Time.deltaTime;

        Debug.Log("UpdateCustomHauteur : Axis.y : " + m_gpsPosController.Axis.y);

        if (manager.clampGpsToCollisionMesh)
        {
            // With collision-mesh clamping, the vertical offset lives on the manager instead of on
            // the start point.
            manager.meshHeightOffset = gpsHauteurLimit.Clamp(manager.meshHeightOffset + verticalAxis);
        }
        else
        {
            Vector3 position = customGpsStartPoint.localPosition;
            position.y = gpsHauteurLimit.Clamp(position.y + verticalAxis);
            customGpsStartPoint.localPosition = position;
        }
    }

    void UpdateCustomRotation()
    {
        // eulerAngles.y is in the range 0 to 360, so it is made signed (-180..180) before the clamp.
        float rotX = Mathf.Repeat(arGameObject.localRotation.eulerAngles.y + 180f, 360f) - 180f;
        // For example, a yaw of 350 becomes -10, and an input of 0.2 degrees gives -9.8, which is
        // then passed through gpsRotationLimit.Clamp.
        rotX = gpsRotationLimit.Clamp(rotX + m_gpsPosController.Axis.x * maxRotationSpeed * Time.deltaTime);
        arGameObject.localRotation = Quaternion.Euler(0, rotX, 0);
    }


    public void resetCustomGps()
    {
        // The null checks cover only these two transforms; manager and m_gpsPosController are used
        // without checks.
        if (customGpsStartPoint != null && arGameObject != null)
        {
            customGpsStartPoint.localPosition = Vector3.zero;
            customGpsStartPoint.localRotation = Quaternion.identity;

            manager.meshHeightOffset = initialHeight;
            arGameObject.localRotation = Quaternion.identity;

            // After zeroing, the three updates run once, so the current axis input is applied and
            // the clamps take effect immediately.
            UpdateCustomPosition();
            UpdateCustomHauteur();
            UpdateCustomRotation();
        }
    }
}
