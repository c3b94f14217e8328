/*
 * Makes this object's local rotation follow the device's orientation. Enabling starts the
 * gyroscope and compass if they are stopped, and disabling stops them. Each frame it reads the
 * gyroscope rotation, correcting its drift with the compass's true heading only while the compass
 * reports started.
 */
using UnityEngine;


public class OrientationMB : MonoBehaviour
{
    /// <summary>
    /// Seconds between gyroscope readings; 0.020 asks for about 50 per second.
    /// </summary>
    public float m_f_UpdateInterval = 0.020f;

    protected virtual void OnEnable()
    {
        if (!ArtGyroscope.IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.NOTICE, "ArtTelletiaSDK", "Orientation tracking is not possible (no gyroscope)")(Logging.Msg);
            return;
        }

        if (!ArtCompass.IsSupported())
        {
            Logging.PrintLog(Logging.Type_Log.NOTICE, "ArtTelletiaSDK", "Orientation tracking is not possible (no compass)")(Logging.Msg);
            return;
        }

        // Nothing starts if either sensor is unsupported, because of the early returns above.
        if (ArtGyroscope.GetStatus() == ArtGyroscope.Gyroscope_Status.STOPPED) ArtGyroscope.StartGyroscope(m_f_UpdateInterval);

        if (ArtCompass.GetStatus() == ArtCompass.Compass_Status.STOPPED) ArtCompass.StartCompass();
    }

    protected virtual void OnDisable()
    {
        if (ArtGyroscope.GetStatus() != ArtGyroscope.Gyroscope_Status.STOPPED) ArtGyroscope.StopGyroscope();

        if (ArtCompass.GetStatus() != ArtCompass.Compass_Status.STOPPED) ArtCompass.StopCompass();
    }

    protected virtual void Update()
    {
        // If gyroscope is started
        if (ArtGyroscope.GetStatus() == ArtGyroscope.Gyroscope_Status.STARTED)
        {
            Quaternion l_Rotation;

            // If compass is started
            if (ArtCompass.GetStatus() == ArtCompass.Compass_Status.STARTED)
            {
                // The correction snaps to the compass heading when it is more than 45 degrees off,
                // and otherwise eases 3% of the way on each call.
                l_Rotation = ArtGyroscope.GetRotation(ArtGyroscope.Gyroscope_Correction.TRUE_HEADING,
                                                          45.0f,
                                                          0.03f,
                                                          true);
            }

            // Else, don't correct rotation with compass
            else l_Rotation = ArtGyroscope.GetRotation(ArtGyroscope.Gyroscope_Correction.NONE,
                                                       45.0f,
                                                       0.03f,
                                                       true);

            // While the gyroscope is stopped, this line is skipped and the rotation keeps its last
            // value.
            transform.localRotation = l_Rotation;
        }
    }
}
