/*
 * Wraps Unity's accelerometer input in static helpers that first check
 * SystemInfo.supportsAccelerometer. StartAccelerometer and StopAccelerometer only log an error or
 * a notice and change no state, because, as their messages say, the accelerometer is always
 * running. GetAcceleration returns Input.acceleration, or Vector3.zero with an error log on
 * hardware without an accelerometer. The event accessors pass Unity's acceleration events straight
 * through and do not check for support.
 */
using UnityEngine;

// Accelerometer function manage
public static class ArtAccelerometer
{

	//---
	// Supported
	//---
	public static bool IsSupported ()
	{
		return SystemInfo.supportsAccelerometer;
	}

	//---
	// Start accelerometer
	// ( Always running by default )
	//---
	public static void StartAccelerometer ()
	{
		if (!IsSupported())
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtAccelerometer", "Cannot use accelerometer (accelerometer not supported)")(Logging.Msg);
			return;
		}

		Logging.PrintLog(Logging.Type_Log.NOTICE, "ArtAccelerometer", "Successful start of accelerometer (always running by default)")(Logging.Msg);
	}
	
	//---
	// Stop accelerometer
	// ( Always running by default )
	//---
	public static void StopAccelerometer ()
	{
		if (!IsSupported())
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtAccelerometer", "Cannot use accelerometer (accelerometer not supported)")(Logging.Msg);
			return;
		}

		Logging.PrintLog(Logging.Type_Log.NOTICE, "ArtAccelerometer", "Successful stop of accelerometer (always running by default)")(Logging.Msg);
	}
	
	//---
	// Get acceleration
	//---
	public static Vector3 GetAcceleration ()
	{
		if (!IsSupported())
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtAccelerometer", "Cannot get acceleration (accelerometer not supported)")(Logging.Msg);
			// A zero vector is returned instead of an error being raised, so a zero reading can
			// also mean the hardware has no accelerometer.
			return Vector3.zero;
		}
		
		return Input.acceleration;
	}
	
	//---
	// Get acceleration events
	//---
	public static AccelerationEvent[] GetAccelerationEvents ()
	{
		// Unlike GetAcceleration, this skips the support check and returns Unity's samples
		// gathered during the last frame.
		return Input.accelerationEvents;
	}
	
	//---
	// Get num acceleration events
	//---
	public static int GetNumAccelerationEvents ()
	{
		return Input.accelerationEventCount;
	}
}
