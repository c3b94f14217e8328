/*
 * Turns device location fixes into scene positions relative to a reference latitude and longitude,
 * and moves a target Transform to them every frame. StartGPS runs a coroutine that starts the
 * location service and waits through initialization; on success, OnGPSStarted raises the flags
 * that Update checks before reading lastData. Update converts each fix using a great-circle
 * distance and bearing from the reference point, and can replace the height with a fixed eye
 * height placed over a ground raycast. It raises distance and accuracy notices through the windows
 * controller, each at most once per repeat period, then writes the target's local or world
 * position. StopGps, called from OnDisable and OnDestroy, shuts the service down.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class GpsManagerDist : TelletiaManagerTemplate<GpsManagerDist>
{
	/// <summary>
	/// Seconds spent waiting in StartGPSCoroutine since the initialization notice was last shown;
	/// because it starts at zero, with a repeat time of 60 the first notice appears after 60
	/// seconds of waiting.
	/// </summary>
	float		m_f_WarningRepeatDeltaTimeInitialization	= 0.0f;
	public bool	m_b_AutoStart			= false;
	//--- Desired accurracy in metersm, the less the more precise ---
	public	float			m_f_DesiredAccuracyInMeters			= 1.0f;
	//--- Defini la distance minimal a parcourir pour une mise a jour --
	public float m_f_UpdateDistanceInMeters      = 1.0f;
	//--- Active la distance d'alerte sur la scene ---
	public bool m_b_ShowDistanceWarning = false;
	//--- Defini la distance minimale a laquelle l'alert doit apparaitre ---
	public float m_f_WarningDistance = 2500.0f;
	//--- Active le suivi de la precision de l'acquisition des donnees GPS ---
	public bool m_b_ShowAccuracyWarning = true;
	//--- Defini la precision minimale attendue en x et y (barre d'erreur) ---
	public float m_f_MinHAccuracy = 50.0f;
	public float m_f_MinVAccuracy = 50.0f;
	//--- Active la repetition de l'affichage des messages d'alerte ---
	public bool m_b_RepeatWarning = true;
	//--- Gere le delai entre 2 apparitions des messages d'alerte ---
    float m_f_WarningRepeatDeltaTimeDistance = 0.0f;
	float m_f_WarningRepeatDeltaTimeAccuracy = 0.0f;
    public float m_f_WarningRepeatTime = 60.0f;
    /// <summary>
    /// Scene point that the reference coordinate maps to; only its x and z are used, and the height
    /// comes from the fix or the eye height.
    /// </summary>
    public Vector3 m_V3_SceneMainCoord= new Vector3(0.0f,0.0f,0.0f);
    /// <summary>
    /// Reference latitude in x and longitude in y, in degrees, used as the origin of the
    /// conversion.
    /// </summary>
    public Vector2 m_V2_GPSMainCoord = new Vector2(0.0f,0.0f);
	// Scene Distance
    public float m_f_GPSMainAltitude;
    private float m_f_HaversineDistance  = 0.0f;
    private float m_f_PythagoreDistance  = 0.0f;
    private float m_f_BearingToSceneCenter = 0.0f;

    //----Attribut a redefinir dans l'editeur---
    public bool m_b_UseLocalDisplacement;
    public bool m_b_UseGPSAltitude;
    public Transform m_T_GPSTarget = null;
    private Vector3 m_V3_LastValidPosition = Vector3.zero;

    //---Attributs privés---
    private Vector3     m_V3_Position;
    private bool        m_b_GPSStarted;
    private bool        m_b_GPSShouldBeUsed;
    private bool        m_b_AllowGPSUpdate;
    
    private bool        m_b_CalibrateGPSAltitude;
    public float        m_f_DefaultGPSAltitude = 1.65f;
    /// <summary>
    /// Stored negated: Start, OnEnable and ResetGPSAltitude set it to minus the eye height, and
    /// calibration subtracts it from the target's height.
    /// </summary>
    public float        m_f_CurrentGPSAltitude;

    private bool        m_b_DemoMode = false;
    private bool        m_b_ModelLoc = true;


	public TextAsset	windowErrorTitle;
	public TextAsset	windowWarningTitle;
	public TextAsset	serviceErrorMessage;
	public TextAsset	timeoutErrorMessage;
	public TextAsset	distanceWarningMessage;
	public TextAsset	signalWarningMessage;
	public TextAsset	initializationMessage;

	public WindowsController	m_windowsController;

	public GotoNextBehaviour	m_messageNoSignal;
	public GotoNextBehaviour	m_messageTooFar;
	public GotoNextBehaviour	m_messageDisabledGps;
	public GotoNextBehaviour	m_messageInitialisationGps;

    public UIWidget m_WarningPopup;

	public Vector2 messageWindowSize = new Vector2(400.0f,150.0f);

	static double	DEG_TO_RAD			= 0.017453292519943295;
	static double	EARTH_RADIUS_IN_METERS			= 6372797.560856;

    void OnDestroy()
    {
        base.OnDestroy();
        StopGps();
    }

    void Start()
    {
        m_f_CurrentGPSAltitude = -m_f_DefaultGPSAltitude;
    }

	void OnEnable()
	{
		// Auto-start starts the service on every enable, which pairs with OnDisable stopping it.
		if( m_b_AutoStart == true )
			StartGPS( );

		m_f_CurrentGPSAltitude		= -m_f_DefaultGPSAltitude;
		// Setting both timers to the repeat time lets the first distance or accuracy notice appear
		// at once after enabling.
		m_f_WarningRepeatDeltaTimeDistance	= m_f_WarningRepeatTime;
		m_f_WarningRepeatDeltaTimeAccuracy	= m_f_WarningRepeatTime;
	}
	
	void OnDisable()
	{
		StopGps();
	}
	
	void	Update ()
	{
		if( m_T_GPSTarget != null )
		{
			// Restarts the service whenever positioning is wanted but not started, as after
			// EnableGPSPositionning follows a failed start.
			if( !m_b_GPSStarted && m_b_GPSShouldBeUsed )
			{
				StartGPS(	);
			}
			if( m_b_AllowGPSUpdate && Input.location.status == LocationServiceStatus.Running )
			{
				if( m_b_GPSShouldBeUsed )
				{
    				LocationInfo	info	= Input.location.lastData;
    				// Latitude and longitude in degrees become scene x and z around
    				// m_V3_SceneMainCoord.
    				m_V3_Position			= GPS2Scene( new Vector2( info.latitude, info.longitude ), info.altitude );
    				if( !m_b_UseGPSAltitude )
    				{
    					m_V3_Position.y = m_f_DefaultGPSAltitude;
    				}

    				// Scene center or main point distance comparaison distance
    				ShowDistanceWarning();
                    
    				// Accuracy state verification, warning if too low
    				ShowAccuracyWarning(info);
    
					// The popup shows while the horizontal accuracy exceeds 10, regardless of
					// m_f_MinHAccuracy.
					m_WarningPopup.gameObject.SetActive( info.horizontalAccuracy > 10.0f );
				}
				else
				{
					m_WarningPopup.gameObject.SetActive(false);
				}

				if( !m_b_UseGPSAltitude )
				{
    				RaycastHit hit;
    				// Without GPS altitude, the ground is found by casting up to 10000 units down
    				// the target's up axis from the converted position.
    				bool noGroundHit = !Physics.Raycast(m_V3_Position, -m_T_GPSTarget.up, out hit, 10000.0f);
    
    				// Last valide position management
    				m_V3_LastValidPosition = m_V3_Position;
    				if( !m_b_CalibrateGPSAltitude && noGroundHit &&  m_V3_Position.y < 100.0f )
    				{
    					m_V3_Position = m_V3_LastValidPosition;
    					m_V3_Position.y = m_f_DefaultGPSAltitude;
    				}
    				else if( !m_b_CalibrateGPSAltitude && m_V3_Position.y - hit.point.y != m_f_DefaultGPSAltitude )
    				{
    					// In this case the position becomes the ground hit point raised by the eye
    					// height; the equality test skips the move when the position already
    					// stands exactly that high.
    					m_V3_Position = hit.point;
    					if( !m_b_CalibrateGPSAltitude )
    					{
    						m_V3_Position += new Vector3( 0.0f, m_f_DefaultGPSAltitude, 0.0f );
    					}
    					m_V3_LastValidPosition = m_V3_Position;
    				}
				}
				
				// Temps de la derniere notification
				m_f_WarningRepeatDeltaTimeDistance	+= Time.deltaTime;
				// The timers advance only while fixes are processed, so time with the service
				// stopped does not count toward the repeat period.
				m_f_WarningRepeatDeltaTimeAccuracy	+= Time.deltaTime;
			}
			else
			{
				m_WarningPopup.gameObject.SetActive(false);			
				// Returning here leaves the target where it was whenever the service is not
				// running or updates are not allowed.
				return;
			}
            
    		// Adapt the GPS Target position to the relative coordinate
            if(m_b_UseLocalDisplacement)
            {
            	// Subtracting the negated altitude raises the target: at -1.65 it sits 1.65 above
            	// m_V3_Position.
            	if( m_b_CalibrateGPSAltitude )
            	{
            		m_T_GPSTarget.localPosition	= m_V3_Position + new Vector3( 0.0f, -m_f_CurrentGPSAltitude, 0.0f );
            	}
            	else
            	{
            		m_T_GPSTarget.localPosition	= m_V3_Position;
            	}
            }
            else
            {
				if( m_b_CalibrateGPSAltitude )
				{
					// The height is zeroed first, so the target's world height is just
					// -m_f_CurrentGPSAltitude, which SetGPSHeight changes.
					m_V3_Position.y = 0.0f;
					m_T_GPSTarget.position		= m_V3_Position + new Vector3( 0.0f, -m_f_CurrentGPSAltitude, 0.0f );
				}
				else
				{
					m_T_GPSTarget.position		= m_V3_Position;
				}
            }
		}
	}	
	
	/*
	* Affiche la notification de distance si la distance actuelle de l'utilisateur
	* a ce point d'interet est superieure au seuil defini dans l'editeur.
	**/
	private void ShowDistanceWarning()
	{
		// The distance is the length of m_V3_Position from the scene origin, including its height.
		if(	m_b_ShowDistanceWarning
			&& m_V3_Position.magnitude > m_f_WarningDistance
			&&	m_f_WarningRepeatDeltaTimeDistance >= m_f_WarningRepeatTime )
		{
			m_windowsController.AddWindow( m_messageTooFar );
			m_f_WarningRepeatDeltaTimeDistance = 0.0f;
		}			
	}
	/*
	* Affiche la notification d'acquisition des positions au cas ou la precision
	* est en dessous du seuil defini, selon les seuils du x et du y definis
	* dans l'editeur.
	**/
	private void ShowAccuracyWarning( LocationInfo p_C_Info )
	{
	  	if( m_b_ShowAccuracyWarning )
		{
			if( p_C_Info.horizontalAccuracy > m_f_MinHAccuracy
				||	p_C_Info.verticalAccuracy > m_f_MinVAccuracy )
			{
			  	// Either axis over its threshold is enough: with both thresholds at 50, a fix of
			  	// 30 horizontal and 60 vertical still triggers the notice.
			  	if( m_f_WarningRepeatDeltaTimeAccuracy >= m_f_WarningRepeatTime)
				{
					m_windowsController.AddWindow( m_messageNoSignal );
					m_f_WarningRepeatDeltaTimeAccuracy = 0.0f;
				}
			}
		}
	}

	/*
	* Lance le processus d'utilisation du gps sur le telephone
	**/
	public void StartGPS( )
	{
        // Set at once, so Update starts no other attempt while this one runs.
        m_b_GPSStarted = true;
        StartCoroutine(StartGPSCoroutine(OnGPSStarted));
	}
    #region GpsRegion
    private void OnGPSStarted()
    {
        // Search for model location
        if (m_b_DemoMode && m_b_ModelLoc)
        {
            // In demo mode the first fix becomes the reference point, so the scene centres on
            // where the user starts; m_b_ModelLoc limits this to once.
            LocationInfo info = Input.location.lastData;
            SetModelReferenceFromUserLocation(info.latitude, info.longitude);
            m_b_ModelLoc = false;
        }

        m_b_GPSStarted = true;
        m_b_GPSShouldBeUsed = true;
        m_b_AllowGPSUpdate = true;
    }

    public IEnumerator StartGPSCoroutine(Action OnSuccess)
    {
        Input.location.Start(m_f_DesiredAccuracyInMeters, m_f_UpdateDistanceInMeters);
        
        // Polls once a second until the service leaves Initializing; the timer counts the seconds
        // waited.
        while (Input.location.status == LocationServiceStatus.Initializing)
        {
        	if( m_f_WarningRepeatDeltaTimeInitialization >= m_f_WarningRepeatTime)
			{
				m_windowsController.AddWindow( m_messageInitialisationGps );
				m_f_WarningRepeatDeltaTimeInitialization = 0.0f;
			}
            yield return new WaitForSeconds(1);
            m_f_WarningRepeatDeltaTimeInitialization += 1.0f;
        }

        // Once initialization ends, a failed or stopped service, or location turned off by the
        // user, counts as failure.
        if (Input.location.status == LocationServiceStatus.Failed
        	|| Input.location.status == LocationServiceStatus.Stopped
        	|| !Input.location.isEnabledByUser
    		)
        {
    		m_windowsController.AddWindow( m_messageDisabledGps );
            // A later EnableGPSPositionning tries once more.
            m_b_GPSStarted = m_b_GPSShouldBeUsed = false;
            print("User denied access to device location");
        }
        else
        {
            // On success, control passes to OnSuccess, which for StartGPS is OnGPSStarted and
            // enables the per-frame reading.
            if( OnSuccess != null )
                OnSuccess();
        }
    	Debug.Log( "Gps start coroutine done : "+Input.location.status );
    }

    public void StopGps()
    {
        // Clearing these flags stops Update from reading fixes; m_b_GPSStarted stays set, so
        // Update does not restart the service, and only a new StartGPS call resumes reading.
        m_WarningPopup.gameObject.SetActive(false);
        m_b_GPSShouldBeUsed = false;
        m_b_AllowGPSUpdate = false;
        Input.location.Stop();
    }

    public void DisableGPSPositionning()
    {
        // The service keeps running and updates stay allowed, so Update hides the popup, skips the
        // notices and keeps placing the target at the last converted position.
        m_b_GPSShouldBeUsed = false;
        m_WarningPopup.gameObject.SetActive(false);
    }

    public void EnableGPSPositionning()
    {
        m_b_GPSShouldBeUsed = true;

    }

    #endregion

    #region CalibrationRegion
    public void CalibrateGPSAltitude(bool p_b_Enabled)
    {
        m_b_CalibrateGPSAltitude = p_b_Enabled;
    }

    public void ResetGPSAltitude()
    {
        m_b_CalibrateGPSAltitude = false;
        m_f_CurrentGPSAltitude = -m_f_DefaultGPSAltitude;
    }

    public void SetGPSHeight(float p_value)
    {
        m_f_CurrentGPSAltitude = p_value;
    }


    #endregion
	
    #region Distance
    
    // Retourne la distance entre 2 points GPS en resolvant la formule de Haversine
    public static double Haversine_Meters(double p_d_Lat1, double p_d_Long1, double p_d_Lat2, double p_d_Long2)
    {
        // Inputs are in radians, as ComputeSceneCoordsFromHaversine converts them before calling;
        // va2 is the central angle, so two points 0.001 rad apart on one meridian come out about
        // 6373 m apart.
        double dLon = p_d_Long2 - p_d_Long1;
        double dLat = p_d_Lat2 - p_d_Lat1;
        
        double sindLat = Math.Sin(dLat / 2);
        double sindLon = Math.Sin(dLon / 2);
        
        double va1 = sindLat * sindLat + Math.Cos(p_d_Lat1) * Math.Cos(p_d_Lat2)* sindLon * sindLon;
        double va2 = 2 * Math.Atan2(Math.Sqrt(va1), Math.Sqrt(1 - va1));
        return EARTH_RADIUS_IN_METERS * va2;
    }

    /// <summary>
    /// Returns the initial bearing in radians with longitude taken as start minus end, so an end
    /// point to the east gives a negative bearing; the caller subtracts the sine, which places east
    /// toward +x.
    /// </summary>
    public static double CourseFromAToB(double p_d_Lat1, double p_d_Long1, double p_d_Lat2, double p_d_Long2)
    {
        double dCourseRad = 0.0;
        double dLongitude = p_d_Long1 - p_d_Long2;
        double y = Math.Sin(dLongitude) * Math.Cos(p_d_Lat2);
        
        // Near a pole the general formula degenerates, so the course is fixed at π from the north
        // side and 2π from the south.
        if (Math.Cos(p_d_Lat1) < 0.00001)  // point A is at a pole
        {
            if (p_d_Lat1 > 0.0)
            {
                dCourseRad = Math.PI;
            }
            else
            {
                dCourseRad = 2.0 * Math.PI;
            }
        }
        else
        {
            double x = Math.Cos(p_d_Lat1) * Math.Sin(p_d_Lat2) - Math.Sin(p_d_Lat1) * Math.Cos(p_d_Lat2) * Math.Cos(dLongitude);
            double va1 = Math.Atan2(y, x);
            // C# % keeps the sign of the dividend, so Atan2's −π..π result passes through
            // unchanged.
            dCourseRad = va1 % (2.0 * Math.PI);
        }   
        
        return (dCourseRad);
    }
    
    public Vector3 ComputeSceneCoordsFromHaversine(double p_d_Lat1, double p_d_Long1, double p_d_Lat2, double p_d_Long2, float p_f_Altitude)
    {
        double distance = Haversine_Meters(p_d_Lat1 * DEG_TO_RAD, p_d_Long1 * DEG_TO_RAD, p_d_Lat2 * DEG_TO_RAD, p_d_Long2 * DEG_TO_RAD);
        
        double course = CourseFromAToB(p_d_Lat1 * DEG_TO_RAD, p_d_Long1 * DEG_TO_RAD, p_d_Lat2 * DEG_TO_RAD, p_d_Long2 * DEG_TO_RAD);
        
        // North maps to +z and east to +x from m_V3_SceneMainCoord: a point 100 m due north has a
        // course of 0 and lands 100 units further along z.
        return new Vector3(m_V3_SceneMainCoord.x - (float) (distance * Math.Sin(course)), p_f_Altitude, m_V3_SceneMainCoord.z + (float) (distance * Math.Cos(course)));
    }

    #endregion

    #region ReferenceRegion

    private void SetReferencePosition(float latitude, float longitude)
    {
        m_V2_GPSMainCoord.x = latitude;
        m_V2_GPSMainCoord.y = longitude;
    }

    private void SetModelReferenceFromUserLocation(float p_f_Latitude, float p_f_Longitude)
    {
        SetReferencePosition(p_f_Latitude, p_f_Longitude);
    }

    public void SetReferenceHeight(string p_f_HumanHeight)
    {
        // float.Parse uses the current culture and throws on text it cannot read; the new eye
        // height takes effect in the next Update.
        m_f_DefaultGPSAltitude = float.Parse(p_f_HumanHeight);
        if (Debug.isDebugBuild)
        {
            Debug.Log("Reference camera height si set to " + m_f_DefaultGPSAltitude);
        }
    }

    #endregion


    #region useless

    private Vector2 GPS2SIG(Vector2 p_V2_GPS)
    {
    	return new Vector2();
    }

    private Vector3 GPS2SIG(Vector2 p_V2_GPS, float p_f_Altitude)
    {
    	return new Vector3();
    }

    private Vector2 SIG2Scene(Vector2 p_V2_SIG)
    {
    	return new Vector2();
    }

    private Vector3 SIG2Scene(Vector3 p_v3_SIG)
    {
    	return new Vector3();
    }

    private Vector2 GPS2Scene(Vector2 p_V2_GPS)
    {
        return SIG2Scene(GPS2SIG(p_V2_GPS));
    }

    private Vector3 GPS2Scene(Vector2 p_V2_GPS, float p_f_Altitude)
    {
        return ComputeSceneCoordsFromHaversine(m_V2_GPSMainCoord.x, m_V2_GPSMainCoord.y, p_V2_GPS.x, p_V2_GPS.y, p_f_Altitude);
    }

    #endregion


	/// <summary>
	/// Both properties read the location service directly, whether or not this manager started it.
	/// </summary>
	public LocationInfo	GpsCurrentLocation
	{
		get
		{
			return Input.location.lastData;
		}
	}
	
	public LocationServiceStatus GpsState
	{
		get
		{
			return Input.location.status;
		}
	}
}
