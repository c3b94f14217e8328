using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ArtLocation : MonoBehaviour
{
    private static bool m_b_DebugLocation = false;
    private static float m_f_DebugLatitude = 0.0f;
    private static float m_f_DebugLongitude = 0.0f;
    private static float m_f_DebugAltitude = 0.0f;

    // Define a Earth Radius for Heversine distance calculation
    private static double EARTH_RADIUS_IN_METERS = 6372797.560856;

    public enum Location_Status
    {
        STOPPED,
        INITIALIZING,
        STARTED
    }

    private static Location_Status ms_LocationStatus = Location_Status.STOPPED;
    /// <summary>
    /// Seconds left to wait for initialization; StartLocation overwrites it and InitializeLocation
    /// counts it down once per second.
    /// </summary>
    private static int ms_i_NbTryInitialize = 10;

    //***** Return true if the platform supports location
    public static bool IsSupported()
    {
        return SystemInfo.supportsLocationService;
    }

    //***** Start the location service with the default Location Accuracy desideratum
    //***** p_i_NbTryInitialize: nb max try to initialize location service
    //***** p_f_DesiredAccuracyInMeters: location desired accuracy in meters
    //***** p_f_UpdateDistanceInMeters: location update distance in meters
    public static void StartLocation(int p_i_NbTryInitialize = 10, float p_f_DesiredAccuracyInMeters = 0.5f, float p_f_UpdateDistanceInMeters = 0.5f)
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "Cannot start location service (service not supported)")(Logging.Msg);
            return;
        }

        if (!Input.location.isEnabledByUser)
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "Cannot start location service (not enabled by user)")(Logging.Msg);
            return;
        }

        // Only a STOPPED service may start, so repeated calls made during INITIALIZING are
        // ignored.
        if (ms_LocationStatus != Location_Status.STOPPED)
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "Cannot start location service (status: " + ms_LocationStatus.ToString() + ")")(Logging.Msg);
            return;
        }

        Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "Try to start location service")(Logging.Msg);

        Input.location.Start(p_f_DesiredAccuracyInMeters, p_f_UpdateDistanceInMeters);
        ms_LocationStatus = Location_Status.INITIALIZING;
        ms_i_NbTryInitialize = p_i_NbTryInitialize;
        // Initialization is polled through the Coroutines queue, so it begins on the manager's
        // next Update, not in this call.
        Coroutines.Add(InitializeLocation());
    }

    //***** Stop the location service if not stopped
    public static void StopLocation()
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "Cannot stop location service (service not supported)")(Logging.Msg);
            return;
        }

        if (!Input.location.isEnabledByUser)
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "Cannot stop location service (not enabled by user)")(Logging.Msg);
            return;
        }

        // Stop is refused while INITIALIZING; in that state only the coroutine moves the status
        // back to STOPPED.
        if (ms_LocationStatus != Location_Status.STARTED)
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "Cannot stop location service (status: " + ms_LocationStatus.ToString() + ")")(Logging.Msg);
            return;
        }

        Input.location.Stop();
        Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "Location service is stopped")(Logging.Msg);
        ms_LocationStatus = Location_Status.STOPPED;
    }

    //***** Coroutine to initialize the location at StartLocation
    private static IEnumerator InitializeLocation()
    {
        // Abort if location initialize fail
        if (Input.location.status == LocationServiceStatus.Failed)
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "Location service failed to start")(Logging.Msg);
            Input.location.Stop();
            ms_LocationStatus = Location_Status.STOPPED;
            yield break;
        }

        // Waiting until service initializes
        while (Input.location.status == LocationServiceStatus.Initializing && ms_i_NbTryInitialize > 0)
        {
            yield return new WaitForSeconds(1);
            ms_i_NbTryInitialize--;
        }

        // Abort if service initialization times out
        if (ms_i_NbTryInitialize < 1)
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "Location service initialization timed out")(Logging.Msg);
            Input.location.Stop();
            ms_LocationStatus = Location_Status.STOPPED;
            yield break;
        }

        // Abort if connect to service fail
        if (Input.location.status != LocationServiceStatus.Running)
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "Location service is not runnning")(Logging.Msg);
            Input.location.Stop();
            ms_LocationStatus = Location_Status.STOPPED;
            yield break;
        }

        // Wait until we receive the good timestamp
        yield return null;

        Logging.PrintLog(Logging.Type_Log.NOTICE, "ArtLocation", "Location service is started")(Logging.Msg);
        ms_LocationStatus = Location_Status.STARTED;
    }

    //***** Return the status of the location
    public static Location_Status GetStatus()
    {
        // Overwrites the cached status from the service; this can move to STARTED without
        // InitializeLocation having finished.
        switch (Input.location.status)
        {
            case LocationServiceStatus.Stopped:
                ms_LocationStatus = Location_Status.STOPPED;
                break;
            case LocationServiceStatus.Initializing:
                ms_LocationStatus = Location_Status.INITIALIZING;
                break;
            case LocationServiceStatus.Running:
                ms_LocationStatus = Location_Status.STARTED;
                break;
            case LocationServiceStatus.Failed:
                ms_LocationStatus = Location_Status.STOPPED;
                break;
            default: break;
        }
        return ms_LocationStatus;
    }

    //***** Return the location
    //***** p_b_UseDeviceAltitude: if true use device altitude else set the device to 0
    public static Vector3 GetLocation(bool p_b_UseDeviceAltitude)
    {
        // Returns zero while not started; a caller cannot tell this apart from a real position at
        // latitude 0, longitude 0.
        switch (ms_LocationStatus)
        {
            case Location_Status.INITIALIZING:
                return Vector3.zero;

            case Location_Status.STOPPED:
                Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "cannot get location until service is started")(Logging.Msg);
                return Vector3.zero;
        }

        if (Input.location.status == LocationServiceStatus.Failed)
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "unable to determine location")(Logging.Msg);
            return Vector3.zero;
        }

        if (p_b_UseDeviceAltitude)
        {
            // Packs the result as x = latitude, y = longitude, z = altitude, in degrees and
            // meters.
            return new Vector3(Input.location.lastData.latitude,
                               Input.location.lastData.longitude,
                               Input.location.lastData.altitude);
        }

        return new Vector3(Input.location.lastData.latitude,
                           Input.location.lastData.longitude,
                           0.0f);
    }

    //***** Return the distance between a GPS coordinate and the device location
    //***** p_d_Lat: latitude of GPS coordinate in degrees
    //***** p_d_Lon: longitude of GPS coordinate in degrees
    //***** p_b_UseDeviceAltitude: if true use device altitude else set the device to 0
    public static Vector3 GetTranslation(double p_d_Lat, double p_d_Lon, bool p_b_UseDeviceAltitude)
    {
        switch (ms_LocationStatus)
        {
            case Location_Status.INITIALIZING:
                return Vector3.zero;

            case Location_Status.STOPPED:
                Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "cannot get location until service is started")(Logging.Msg);
                return Vector3.zero;
        }

        Vector3 l_v3_Location = Vector3.zero;

        // Location data for debugging in editor
        if (!m_b_DebugLocation)
        {
            l_v3_Location = GetLocation(p_b_UseDeviceAltitude);
        }
        else if (p_b_UseDeviceAltitude)
        {
            l_v3_Location = new Vector3(m_f_DebugLatitude, m_f_DebugLongitude, m_f_DebugAltitude);
        }
        else l_v3_Location = new Vector3(m_f_DebugLatitude, m_f_DebugLongitude, 0.0f);

        // Argument order makes the given point the origin and the device the target, so the vector
        // runs from that point to the device.
        return ComputeSceneCoordsFromHaversine(p_d_Lat, p_d_Lon, l_v3_Location.x, l_v3_Location.y, l_v3_Location.z);
    }

    //***** Return the accuracy of the last coordinate update
    public static Vector2 GetAccuracy()
    {
        if (ms_LocationStatus != Location_Status.STARTED)
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "cannot get accuracy until service is started")(Logging.Msg);
            return Vector2.zero;
        }
        return new Vector2(Input.location.lastData.horizontalAccuracy, Input.location.lastData.verticalAccuracy);
    }

    //***** Return the timestamp of the last coordinate update
    public static double GetTimestamp()
    {
        if (ms_LocationStatus != Location_Status.STARTED)
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtLocation", "cannot get timestamp until service is started")(Logging.Msg);
            return 0.0f;
        }
        return Input.location.lastData.timestamp;
    }

    /*
 p_d_Lat1, p_d_Lat2: point1 and point2 latitude in RADIANS
 p_d_Long1, p_d_Long2: point1 and point2 longitude in RADIANS
*/
    //***** Compute Haversine distance between two points defined by latitude and longitude
    //***** p_d_Lat1, p_d_Lat2: point1 and point2 latitude in RADIANS
    //***** p_d_Long1, p_d_Long2: point1 and point2 longitude in RADIANS
    //***** Return Haversine distance in meters 
    public static double HaversineMeters(double p_d_Lat1, double p_d_Long1, double p_d_Lat2, double p_d_Long2)
    {
        double longitudeDif = p_d_Long2 - p_d_Long1;
        double latitudeDif = p_d_Lat2 - p_d_Lat1;

        double a = System.Math.Sin(latitudeDif / 2);
        double b = System.Math.Sin(longitudeDif / 2);
        double c = a * a + System.Math.Cos(p_d_Lat1) * System.Math.Cos(p_d_Lat2) * b * b;
        // atan2 of sqrt(c) and sqrt(1-c) keeps the central angle stable for very close points.
        // Example: one degree of latitude apart gives d=0.01745 rad, or about 111.2 km.
        double d = 2 * System.Math.Atan2(System.Math.Sqrt(c), System.Math.Sqrt(1 - c));

        return EARTH_RADIUS_IN_METERS * d;
    }

    //***** Compute the course between 2 points defined by latitude and longitude
    //***** p_d_Lat1, p_d_Lat2: point1 and point2 latitude in RADIANS
    //***** p_d_Long1, p_d_Long2: point1 and point2 longitude in RADIANS
    //***** Return the course between the 2 points
    public static double CourseFromAToB(double p_d_Lat1, double p_d_Long1, double p_d_Lat2, double p_d_Long2)
    {
        // a is in RADIANS
        double a = 0;


        // Near a pole cos(lat) falls below 1e-5, longitude is undefined, and a fixed course is
        // returned.
        if (System.Math.Cos(p_d_Lat1) < 0.00001)
        {
            // i.e. the Pole
            if (p_d_Lat1 > 0)
            {
                a = System.Math.PI;        // from the North Pole
            }
            else
            {
                a = 2.0 * System.Math.PI;   // from the South Pole
            }
        }
        else
        {
            // Uses Long1 minus Long2, so the sign is mirrored compared with the usual
            // east-positive bearing; the result is in radians.
            double b = System.Math.Atan2(System.Math.Sin(p_d_Long1 - p_d_Long2) * System.Math.Cos(p_d_Lat2), System.Math.Cos(p_d_Lat1) * System.Math.Sin(p_d_Lat2) -
                                        System.Math.Sin(p_d_Lat1) * System.Math.Cos(p_d_Lat2) * System.Math.Cos(p_d_Long1 - p_d_Long2));

            // C# % keeps the sign of b, so the result can still be negative, within (-2π, 2π).
            a = b % (2.0 * System.Math.PI);
        }

        return a;
    }

    /*
     * Computes a vector3 to go from (lat1, lon1) to (lat2, lon2)
     * 
     * Lat1, lat2 in DECIMAL DEGREES NOT RADIANS
     * Lon1, lon2 in DECIMAL DEGREES NOT RADIANS
     */
    //***** Compute a vector3 to go from (lat1, lon1) to (lat2, lon2)
    //***** Lat1, lat2 in DECIMAL DEGREES NOT RADIANS
    //***** Lon1, lon2 in DECIMAL DEGREES NOT RADIANS
    //***** return translation vector3
    public static Vector3 ComputeSceneCoordsFromHaversine(double p_d_Lat1, double p_d_Long1, double p_d_Lat2, double p_d_Long2, float p_f_Altitude)
    {
        // distance between A and B in meters
        double distance = HaversineMeters((p_d_Lat1 * Mathf.Deg2Rad), (p_d_Long1 * Mathf.Deg2Rad), (p_d_Lat2 * Mathf.Deg2Rad), (p_d_Long2 * Mathf.Deg2Rad));
        // angle between A and B in radians
        double angle = CourseFromAToB((p_d_Lat1 * Mathf.Deg2Rad), (p_d_Long1 * Mathf.Deg2Rad), (p_d_Lat2 * Mathf.Deg2Rad), (p_d_Long2 * Mathf.Deg2Rad));

        // x = −distance·sin(course), since the course's longitude sign is reversed and east is +x;
        // z = distance·cos(course); altitude goes straight to y.
        // Example: 100 m with course 0 gives (0, alt, 100).
        return new Vector3((float)(-distance * System.Math.Sin(angle)), p_f_Altitude, (float)(distance * System.Math.Cos(angle)));
    }

    // reference surfaces (ellipsoids)

    private static double _a = 6378388.0;
    private static double _e = 0.08248325676;
    private static double _c = 0.0;
    private static double _n = 0.0;

    ///////////////
    // The projection used : Lambert // 
    ///////////////
    private static double phi_0 = 0.8168140899333461;
    private static double phi_1 = 0.8010872577167732;
    private static double phi_2 = 0.832452492134252;

    private static double lambda_c = 0.05235987755982988;
    private static double lambda_0 = 0.04079234433197652;
    private static double X_0 = 600000.0;
    private static double Y_0 = 2200000.0;
    private static double X_S = 700000.0;
    private static double Y_S = 6600000.0;

    // global parameters
    private static double lat;
    private static double lon;

    private static double X;
    private static double Y;
    /////

    //***** Constructor
    static ArtLocation()
    {
        Set_Lambert93();
    }

    #region Fonctions

    // Fonction L // 
    private static double IsometricLatitude(double mlat)
    {

        // Isometric latitude: ln(tan(π/4+φ/2)·((1−e·sinφ)/(1+e·sinφ))^(e/2)).
        double tan = System.Math.Tan(System.Math.PI / 4.0 + mlat / 2.0);

        double sin_cos = (1.0 - _e * System.Math.Sin(mlat)) / (1.0 + _e * System.Math.Sin(mlat));

        double exp = System.Math.Pow(sin_cos, _e / 2.0);

        return System.Math.Log(tan * exp);

    }

    // Fonction Lambert_inverse // 
    private static double InverseIsometricLatitude(double mlat, double epsilon)
    {

        // The spherical inverse gives the first guess; the fixed-point iteration then adds the
        // eccentricity term until the step is at most epsilon.
        double y_n = 2.0 * System.Math.Atan(System.Math.Exp(mlat)) - System.Math.PI / 2;

        double exp;
        double norm;
        do
        {

            exp = 2.0 * System.Math.Atan(
                                         System.Math.Pow((1.0 + _e * System.Math.Sin(y_n)) / (1.0 - _e * System.Math.Sin(y_n)), _e / 2.0) * System.Math.Exp(mlat)
                                        ) - System.Math.PI / 2.0;

            norm = System.Math.Abs(exp - y_n);
            y_n = exp;

        } while (norm > epsilon);

        return exp;
    }

    private static void GeographicToLambert()
    {

        ComputeLambertConstants();

        double L = IsometricLatitude(lat);

        // Cone projection: radius c·e^(−nL), angle n·(λ−λc), about the pole image (X_S, Y_S).
        X = X_S + _c * System.Math.Exp(-1.0 * _n * L) * System.Math.Sin(_n * (lon - lambda_c));

        Y = Y_S - _c * System.Math.Exp(-1.0 * _n * L) * System.Math.Cos(_n * (lon - lambda_c));
    }

    private static void LambertToGeographic()
    {

        ComputeLambertConstants();

        double R = System.Math.Sqrt(System.Math.Pow(X - X_S, 2) + System.Math.Pow(Y - Y_S, 2));

        // Atan rather than Atan2, so the result assumes points south of the cone pole (Y below
        // Y_S), which holds for the zone these parameters cover.
        double gam = System.Math.Atan((X - X_S) / (Y_S - Y));

        lon = lambda_c + gam / _n;

        // The log argument is R/c; it becomes infinite when R is zero, which is at the cone apex.
        double L = -1.0 / _n * System.Math.Log(System.Math.Abs(R / _c));

        lat = InverseIsometricLatitude(L, System.Math.Pow(10, -11));

    }

    #endregion

    #region Local

    private static double GreatNormal(double mlat)
    {
        return _a / System.Math.Sqrt(1.0 - System.Math.Pow(_e * System.Math.Sin(mlat), 2));
    }

    // Projection Lambert
    private static void ComputeLambertConstants()
    {

        // Sets the central meridian to lambda_0, so the lambda_c values assigned by the Set_
        // methods are replaced here.
        lambda_c = lambda_0;

        double N1 = GreatNormal(phi_1);

        double N2 = GreatNormal(phi_2);

        double L1 = IsometricLatitude(phi_1);

        double L2 = IsometricLatitude(phi_2);

        // Secant-cone exponent, chosen so that both standard parallels phi_1 and phi_2 keep their
        // true scale.
        _n = System.Math.Log(
                             N2 * System.Math.Cos(phi_2) / (N1 * System.Math.Cos(phi_1))) / (L1 - L2);

        _c = N1 * System.Math.Cos(phi_1) * System.Math.Exp(_n * L1) / _n;

        X_S = X_0;

        Y_S = Y_0;

        // The false northing is lifted by the pole radius of phi_0, so Y=Y_0 falls on the origin
        // parallel.
        if (phi_0 != System.Math.PI / 2.0)
        {

            Y_S = Y_0 + _c * System.Math.Exp(-1.0 * _n * IsometricLatitude(phi_0));

        }
    }

    private static void Set_Lambert2Etendu()
    {
        _a = 6378249.2;
        _e = 0.082483256760;

        phi_0 = 0.8168140899333461;       // 46.8 degrees
        phi_1 = 0.8010872577167732;       // 45.8989188889 degrees
        phi_2 = 0.832452492134252;        // 47.6960144444 degrees

        lambda_c = 0.05235987755982988;   // 3 degrees
        lambda_0 = 0.04079234433197652;   // 2.33722917 degrees

        X_0 = 600000.0;
        Y_0 = 2200000.0;
        ComputeLambertConstants();
    }

    private static void Set_LambertZone2()
    {
        _a = 6378249.2;
        _e = 0.082483256760;

        phi_0 = 0.8168140899333461;       // 46.8 degrees
        phi_1 = 0.8010872577167732;       // 45.8989188889 degrees
        phi_2 = 0.832452492134252;        // 47.6960144444 degrees

        lambda_c = 0.05235987755982988;   // 3 degrees
        lambda_0 = 0.04079234433197652;   // 2.33722917 degrees

        X_0 = 600000.0;
        // Differs from Lambert 2 étendu only in the false northing (200000 vs 2200000).
        Y_0 = 200000.0;
        ComputeLambertConstants();
    }

    private static void Set_Lambert93()
    {
        _a = 6378137.0;
        _e = 0.0818191910428;

        phi_0 = 0.8115781021773631;       // 46.5 degrees
        phi_1 = 0.767944870877505;        // 44 degrees
        phi_2 = 0.8552113334772214;       // 49 degrees

        lambda_c = 0.05235987755982988;   // 3 degrees
        lambda_0 = 0.05235987755982988;   // 3 degrees

        X_0 = 700000.0;
        Y_0 = 6600000.0;

        ComputeLambertConstants();
    }


    public enum coordSystem
    {
        Lambert_Zone2,
        Lambert_2_Etendu,
        Lamber93,
    }

    private static void SetCoordSystem(coordSystem coordSystem)
    {
        switch (coordSystem)
        {
            case coordSystem.Lamber93:
                Set_Lambert93();
                break;
            case coordSystem.Lambert_2_Etendu:
                Set_Lambert2Etendu();
                break;
            case coordSystem.Lambert_Zone2:
                Set_LambertZone2();
                break;
            default:
                Set_Lambert93();
                break;
        }
    }

    /// <summary>
    /// Inputs are in radians, because lat and lon feed Sin and Tan directly. The output goes
    /// through float, which limits precision to about 0.5 m at values near 6.6e6.
    /// </summary>
    public static Vector2 ConvertFromGPSpos(double latitude, double longitude, coordSystem coordSystem)
    {
        SetCoordSystem(coordSystem);

        lat = latitude;
        lon = longitude;
        GeographicToLambert();

        return new Vector2((float)X, (float)Y);
    }

    /// <summary>
    /// Returns (latitude, longitude) in radians.
    /// </summary>
    public static Vector2 ConvertFromMAPpos(double pX, double pY, coordSystem coordSystem)
    {
        SetCoordSystem(coordSystem);

        X = pX;
        Y = pY;
        LambertToGeographic();

        return new Vector2((float)lat, (float)lon);
    }

    #endregion


}
