/*
 * Drives Unity's compass by enabling Input.compass together with the location service through
 * ArtLocation, whose support check also gates every reading here. StartCompass and StopCompass do
 * nothing but log an error when the device is unsupported or when Input.compass.enabled already
 * has the requested state. Otherwise they toggle both services and record the result in a cached
 * status field. GetStatus refreshes that field from Input.compass.enabled on every call. Readings
 * return zeros with an error log when unsupported, and GetRawVectorCompensated remaps the raw
 * magnetometer axes to screen orientation, using a different table for large screens.
 */
using UnityEngine;

// Compass function manage
public static class ArtCompass
{
	// Compass status
	public enum Compass_Status
	{
		STOPPED,
		STARTED
	}

	// -- Private members -----------------
	private static Compass_Status ms_CompassStatus;
	// ------------------------------------
	
	// -- Ctors ---------------------------
	static ArtCompass ()
	{
		// Runs before the first use of any member, so the compass begins disabled and
		// StartCompass's already-started check starts from a known state.
		Input.compass.enabled = false;
	}
	// ------------------------------------	

	// --- Public members ---------------------------------------------------------
	
	//---
	// Supported
	//---
	public static bool IsSupported ()
	{
		// Support follows the location service rather than a compass flag, because starting the
		// compass also starts location.
		return ArtLocation.IsSupported();
	}

	//---
	// Start compass
	//---
	public static void StartCompass ()
	{
		if ( !IsSupported() )
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtCompass", "Cannot start compass (location service not supported)")(Logging.Msg);
			return;
		}

		if ( Input.compass.enabled )
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtCompass", "Cannot start compass (already started)")(Logging.Msg);
			return;
		}

		Input.compass.enabled = true;
		// Location is started together with the compass, since Unity supplies trueHeading only
		// while location updates run; StopCompass stops it again.
		ArtLocation.StartLocation(10, 0.5f, 0.5f);

		Logging.PrintLog(Logging.Type_Log.NOTICE, "ArtCompass", "Successful start of compass")(Logging.Msg);

		ms_CompassStatus = Compass_Status.STARTED;
	}
	
	//---
	// Stop compass
	//---
	public static void StopCompass ()
	{
		if ( !IsSupported() )
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtCompass", "Cannot stop compass (location service not supported)")(Logging.Msg);
			return;
		}

		if ( !Input.compass.enabled )
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtCompass", "Cannot stop compass (already stopped)")(Logging.Msg);
			return;
		}

		Input.compass.enabled = false;
		ArtLocation.StopLocation();

		Logging.PrintLog(Logging.Type_Log.NOTICE, "ArtCompass", "Successful stop of compass")(Logging.Msg);

		ms_CompassStatus = Compass_Status.STOPPED;
	}

	//---
	// Get status method
	//---
	public static Compass_Status GetStatus ()
	{
		// Taken from Unity's own flag, so the result stays correct even if Input.compass.enabled
		// was changed outside this class.
		ms_CompassStatus = (Input.compass.enabled) ? Compass_Status.STARTED : Compass_Status.STOPPED;

		return ms_CompassStatus;
	}

	//---
	// Get heading accuracy
	//---
	public static float GetHeadingAccuracy ()
	{
		if ( !IsSupported() )
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtCompass", "Cannot get heading accuracy (location service not supported)")(Logging.Msg);
			return 0.0f;
		}

		return Input.compass.headingAccuracy;
	}

	//---
	// Get magnetic heading
	//---
	public static float GetMagneticHeading ()
	{
		if ( !IsSupported() )
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtCompass", "Cannot get magnetic heading (location service not supported)")(Logging.Msg);
			return 0.0f;
		}

		return Input.compass.magneticHeading;
	}
	
	//---
	// Get raw vector
	//---
	public static Vector3 GetRawVector ()
	{
		if ( !IsSupported() )
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtCompass", "Cannot get raw vector (location service not supported)")(Logging.Msg);
			return Vector3.zero;
		}

		return Input.compass.rawVector;
	}
	
	//---
	// Get Raw vector compensated
	//---
	public static Vector3 GetRawVectorCompensated (float p_f_BigScreenThreshold = 6.0f)
	{
		if ( !IsSupported() )
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtCompass", "Cannot get raw vector (location service not supported)")(Logging.Msg);
			return Vector3.zero;
		}

		Resolution v_ResolutionDevice = Screen.currentResolution;

#region StaticValueArt
		// Screen diagonal in pixels divided by dpi gives the diagonal in inches. For example,
		// 2048x1536 at 264 dpi gives 2560/264 ≈ 9.7, above the default 6, so the large-screen
		// table is used, while 1920x1080 at 440 dpi gives ≈ 5.0 and takes the other branch. If
		// Screen.dpi reports 0, the quotient is infinite and the large-screen table is taken.
		if ( (new Vector2(v_ResolutionDevice.width, v_ResolutionDevice.height).magnitude / Screen.dpi) > p_f_BigScreenThreshold )
		{
			// z is negated in every case, while x and y are swapped or sign-flipped per
			// orientation. The large-screen table is the small-screen one shifted a quarter turn,
			// so Portrait here matches LandscapeRight below.
			if ( Screen.orientation == ScreenOrientation.PortraitUpsideDown )
			{
				return new Vector3(Input.compass.rawVector.y, -Input.compass.rawVector.x, -Input.compass.rawVector.z);
			}
			else if ( Screen.orientation == ScreenOrientation.Portrait )
			{
				return new Vector3(-Input.compass.rawVector.y, Input.compass.rawVector.x, -Input.compass.rawVector.z);
			}
			else if ( Screen.orientation == ScreenOrientation.LandscapeRight )
			{
				return new Vector3(Input.compass.rawVector.x, -Input.compass.rawVector.y, -Input.compass.rawVector.z);
			}
			else if ( Screen.orientation == ScreenOrientation.LandscapeLeft )
			{
				return new Vector3(-Input.compass.rawVector.x, -Input.compass.rawVector.y, -Input.compass.rawVector.z);
			}
		}
		else
		{
			if ( Screen.orientation == ScreenOrientation.LandscapeLeft )
			{
				return new Vector3(Input.compass.rawVector.y, -Input.compass.rawVector.x, -Input.compass.rawVector.z);
			}
			else if ( Screen.orientation == ScreenOrientation.LandscapeRight )
			{
				return new Vector3(-Input.compass.rawVector.y, Input.compass.rawVector.x, -Input.compass.rawVector.z);
			}
			else if ( Screen.orientation == ScreenOrientation.PortraitUpsideDown )
			{
				return new Vector3(Input.compass.rawVector.x, -Input.compass.rawVector.y, -Input.compass.rawVector.z);
			}
			else if ( Screen.orientation == ScreenOrientation.Portrait )
			{
				return new Vector3(-Input.compass.rawVector.x, -Input.compass.rawVector.y, -Input.compass.rawVector.z);
			}
		}
#endregion

		// Reached for orientations not listed, such as AutoRotation or Unknown, which get the
		// vector unchanged.
		return Input.compass.rawVector;
	}

	//---
	// Get timestamp
	//---
	public static float GetTimestamp ()
	{
		if ( !IsSupported() )
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtCompass", "Cannot get timestamp (location service not supported)")(Logging.Msg);
			return 0.0f;
		}

		// Unity's timestamp is a double, and the cast to float loses precision as the value grows.
		return (float)Input.compass.timestamp;
	}

	//---
	// Get true heading
	//---
	public static float GetTrueHeading ()
	{
		if ( !IsSupported() )
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtCompass", "Cannot get true heading (location service not supported)")(Logging.Msg);
			return 0.0f;
		}

		Compass_Status v_CompassStatus = GetStatus();

		// The empty branch lets only the STARTED status through; any other status logs an error
		// and yields 0.
		if ( v_CompassStatus == Compass_Status.STARTED ){}
		else
		{
			Logging.PrintLog(Logging.Type_Log.ERROR, "ArtCompass", "True heading value is not correct (please start location service)")(Logging.Msg);
			return 0.0f;
		}

		return Input.compass.trueHeading;
	}
	// ----------------------------------------------------------------------------
}
