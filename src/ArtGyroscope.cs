using UnityEngine;


/// <summary>
/// Static wrapper over Unity's Input.gyro; all state is shared process-wide, so only one caller
/// should drive GetRotation per frame.
/// </summary>
public static class ArtGyroscope
{
    public enum Gyroscope_Status
    {
        STOPPED,
        STARTED
    }

    public enum Gyroscope_Correction
    {
        NONE,
        RAW_MAGNETOMETER,
        TRUE_HEADING
    }

    private static Gyroscope_Status ms_GyroscopeStatus = Gyroscope_Status.STOPPED;
    private static Quaternion ms_GyroDrift = Quaternion.identity;
    private static Quaternion m_OldGyroRot = Quaternion.identity;
    private static Quaternion ms_GyroCorrected = Quaternion.identity;
    private static Quaternion old_Output = Quaternion.identity;

    /// <summary>
    /// The gyro starts disabled so that StartGyroscope decides when sensor readings begin.
    /// </summary>
    static ArtGyroscope()
    {
        Input.gyro.enabled = false;
    }

    /// <summary>
    /// Running low-pass of the angle between compass input and filter output; it persists between
    /// calls and is never reset by Start or Stop.
    /// </summary>
    private static float filteredAngleError = 0.0f;

    //***** Return true if device supports gyroscope
    public static bool IsSupported()
    {
        return SystemInfo.supportsGyroscope;
    }

    //***** Set update interval (not supported for all sensors)
    //***** p_f_UpdateInterval: requested update interval for the gyroscope
    public static void SetUpdateInterval(float p_f_UpdateInterval)
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot set gyroscope update interval (gyroscope not supported)")(Logging.Msg);
            return;
        }

        Input.gyro.updateInterval = p_f_UpdateInterval;
    }

    //***** Get update interval
    //***** return approximate time interval between gyroscope sensor readings (in seconds)
    public static float GetUpdateInterval()
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot get gyroscope update interval (gyroscope not supported)")(Logging.Msg);
            return 0.0f;
        }

        return Input.gyro.updateInterval;
    }

    //***** Start gyroscope
    //***** p_f_UpdateInterval: requested update interval for the gyroscope
    public static void StartGyroscope(float p_f_UpdateInterval)
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot start gyroscope (gyroscope not supported)")(Logging.Msg);
            return;
        }

        Input.gyro.updateInterval = p_f_UpdateInterval;

        if (!Input.gyro.enabled)
        {
            Input.gyro.enabled = true;
            Logging.PrintLog(Logging.Type_Log.NOTICE, "ArtGyroscope", "Successful start of gyroscope")(Logging.Msg);
        }
        else Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot start gyroscope (already started)")(Logging.Msg);

        // Status and drift are reset even when the gyro was already enabled, so a repeated start
        // discards any accumulated compass correction.
        ms_GyroscopeStatus = Gyroscope_Status.STARTED;
        ms_GyroDrift = Quaternion.identity;
    }

    //***** Stop gyroscope
    public static void StopGyroscope()
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot stop gyroscope (gyroscope not supported)")(Logging.Msg);
            return;
        }

        if (Input.gyro.enabled)
        {
            Input.gyro.enabled = false;
            Logging.PrintLog(Logging.Type_Log.NOTICE, "ArtGyroscope", "Successful stop of gyroscope")(Logging.Msg);
        }
        else Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot stop gyroscope (already stopped)")(Logging.Msg);

        ms_GyroDrift = Quaternion.identity;
        ms_GyroscopeStatus = Gyroscope_Status.STOPPED;
    }

    //***** Get status of the gyroscope
    //***** return status of the gyroscope
    public static Gyroscope_Status GetStatus()
    {
        // Status is re-read from Input.gyro.enabled on each call, so a change made outside this
        // class overrides the cached value.
        if (!Input.gyro.enabled)
        {
            ms_GyroscopeStatus = Gyroscope_Status.STOPPED;
        }
        else
        {
            ms_GyroscopeStatus = Gyroscope_Status.STARTED;
        }
        return ms_GyroscopeStatus;
    }

    //***** Get rotation of the gyroscope without auto-correction
    //***** return the attitude of the device
    public static Quaternion GetAttitude()
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot get gyroscope attitude (gyroscope not supported)")(Logging.Msg);
            return Quaternion.identity;
        }

        return Input.gyro.attitude;
    }

    //***** Get rotation of the gyroscope fixed to the current screen-orientation
    //***** return rotation of the gyroscope in the correct screen orientation
    private static Quaternion GetGyroRot()
    {
        // Remaps the device attitude into Unity's frame: the left factor tilts the reference by 90
        // degrees about X, the right factor flips the device axes.
        return Quaternion.Euler(90.0f, 0.0f, 180.0f) * Input.gyro.attitude * Quaternion.Euler(180.0f, 180.0f, 0.0f);
    }

    //***** Get rotation of the compass fixed to the current screen-orientation and "horizontalized"
    //***** return rotation of the compass in the correct screen orientation and fixed horizontally
    private static Quaternion GetCompassRot()
    {
        Vector3 l_Gravity = Input.gyro.gravity.normalized;
        Vector3 l_Heading = ArtCompass.GetRawVectorCompensated(6.0f);
        // Removes the gravity component from the heading, leaving the horizontal north direction.
        Vector3 l_HeadingHorizontal = l_Heading - Vector3.Dot(l_Gravity, l_Heading) * l_Gravity;

        // Falls back to the uncorrected gyro rotation when gravity is near zero or the heading is
        // zero or too close to vertical, since LookRotation would be degenerate there.
        if (l_Gravity.sqrMagnitude > 0.1f && l_HeadingHorizontal.magnitude > 0.01f * l_Heading.magnitude)
        {
            return Quaternion.Euler(180.0f, 180.0f, 0.0f)* Quaternion.Inverse(Quaternion.LookRotation(l_HeadingHorizontal, -l_Gravity)) * Quaternion.Euler(0.0f, 0.0f, 180.0f);
        }
        else
        {
            return GetGyroRot();
        }
    }

    //***** Get rotation of the gyroscope
    //***** p_Correction: NONE = don't correct gyroscope -  RAW_MAGNETOMETER = correct gyroscope with raw magnetometer (no magnetic declination)
    //***** p_f_CorrectionSpeed: float between 0 and 1 (bigger the value, more weight to the compass rotation)
    //***** return rotation of the gyroscope
    public static Quaternion GetRotation(Gyroscope_Correction p_Correction = Gyroscope_Correction.NONE, float p_f_MaxAngleCorrection = 45.0f,
                                         float p_f_CorrectionSpeed = 0.03f, bool p_b_UseNativeSensor = true)
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot get rotation (gyroscope not supported)")(Logging.Msg);
            return Quaternion.identity;
        }

        // Get correct gyroscope rotation according to screen orientation
        Quaternion GyroRot = GetGyroRot();

        // No correction
        if (p_Correction == Gyroscope_Correction.NONE) { return GyroRot; }

        // Rotation Y in function of delta compass - gyroscope with filter
        Quaternion l_CompassRot = ProcessFilter(GetCompassRot());

        if (p_Correction == Gyroscope_Correction.TRUE_HEADING)
        {
            // Apply the magnetic declination
            float declination = ArtCompass.GetTrueHeading() - ArtCompass.GetMagneticHeading();
            l_CompassRot = l_CompassRot * Quaternion.Euler(0.0f, declination, 0.0f);
        }

        // Delta is the rotation that carries the current gyro pose onto the compass pose; it
        // becomes the target for the drift.
        Quaternion l_Delta = l_CompassRot * Quaternion.Inverse(GyroRot);

        // If the angle of correction is too great, interpolation visible
        if (Quaternion.Angle(ms_GyroDrift, l_Delta) > p_f_MaxAngleCorrection)
        {
            ms_GyroDrift =  l_Delta;
        }
        else
        {
            // Otherwise the drift moves 3% of the way each call with the default speed, so it
            // follows frame rate rather than time.
            ms_GyroDrift = Quaternion.Slerp(ms_GyroDrift, l_Delta, p_f_CorrectionSpeed);
        }


        // Drift is applied on the left, so the correction happens in world space after the device
        // rotation.
        return ms_GyroDrift * GyroRot;
    }

    //***** Get gravity as measured by the gyroscope
    //***** return rotation of the gravity vector in device space
    public static Vector3 GetGravity()
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot get gyroscope gravity (gyroscope not supported)")(Logging.Msg);
            return Vector3.zero;
        }

        return Input.gyro.gravity;
    }

    //***** Get rotation rate as measured by the gyroscope
    //***** return rotation rate (in radians per second) as measured by the gyroscope
    public static Vector3 GetRotationRate()
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot get gyroscope rotation rate (gyroscope not supported)")(Logging.Msg);
            return Vector3.zero;
        }

        return Input.gyro.rotationRate;
    }

    //***** Get rotation rate without influence of gyroscope drift
    //***** return rotation rate (in radians per second) as measured by the gyroscope
    public static Vector3 GetRotationRateUnbiased()
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot get gyroscope rotation rate unbiased (gyroscope not supported)")(Logging.Msg);
            return Vector3.zero;
        }

        return Input.gyro.rotationRateUnbiased;
    }

    //***** Get user acceleration (without gravity)
    //***** return user acceleration in g-units (gravity excluded)
    public static Vector3 GetUserAcceleration()
    {
        if (!IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, "ArtGyroscope", "Cannot get gyroscope user acceleration (gyroscope not supported)")(Logging.Msg);
            return Vector3.zero;
        }
        return Input.gyro.userAcceleration;
    }

    //***** Process filter on gyroscope using complementary filter
    //***** inputRot: rotation of the transform
    //***** Kiir1 and Ka and Ko: parameters of the filter
    //***** return the filtered rotation
    private static Quaternion ProcessFilter(Quaternion inputRot, float Kiir1, float Ka, float Ko)
    {
        float AngleError = Quaternion.Angle(inputRot, old_Output);

        // IIR blend; Kiir1=0.5 gives equal weight to the new error and the previous filtered
        // value.
        filteredAngleError = Kiir1 * AngleError + (1 - Kiir1) * filteredAngleError;

        // When the error is above Ka, w exceeds 1; Unity's Slerp clamps t to 1, so the output
        // jumps straight to the input.
        float w = Mathf.Pow(filteredAngleError / Ka, Ko);

        old_Output = Quaternion.Slerp(old_Output, inputRot, w);
        return old_Output;
    }

    private static Quaternion ProcessFilter(Quaternion inputRot)
    {
        return ProcessFilter(inputRot, 0.5f, 15.0f, 2.0f);
    }
}
