/*
 * Picks a Unity console logging call by severity. Each PrintLog overload stores its composed text
 * in the shared static Msg and returns a delegate that forwards its argument to Debug.Log,
 * LogWarning or LogError. The delegate never reads Msg itself, so the console shows whatever
 * object is passed to it.
 */
using UnityEngine;

public static class Logging {
  public static string Msg;

    /// <summary>Supported Types of Log Messages.</summary>
    public enum Type_Log
    {
        NOTICE,     // output with Debug.Log()
        WARNING,    // output with Debug.LogWarning()
        ERROR       // output with Debug.LogError()
    }


	public static System.Action<object> PrintLog (Type_Log type, string tag, string message)
    {
        // Example: tag "Net" and message "lost" give Msg = "Net: lost".
        Msg = tag + ": " + message;

        switch (type)
        {
            // An enum value outside the three named ones also lands here and gives a plain notice.
            case Type_Log.NOTICE: default:
                return delegate(object o) { Debug.Log(o); };

            case Type_Log.WARNING:
                return delegate(object o) { Debug.LogWarning(o); };

            case Type_Log.ERROR:
                return delegate(object o) { Debug.LogError(o); };
        }
	}
	
	
	public static System.Action<object, Object> PrintLog (Type_Log type, Object context, string message)
    {
	    // Unlike the tagged overload, no prefix is added.
	    Msg = message;

        switch (type)
        {
            case Type_Log.NOTICE: default:
                return delegate(object o, Object c) { Debug.Log(o, c); };

            case Type_Log.WARNING:
                return delegate(object o, Object c) { Debug.LogWarning(o, c); };

            case Type_Log.ERROR:
                return delegate(object o, Object c) { Debug.LogError(o, c); };
        }
	}
}
