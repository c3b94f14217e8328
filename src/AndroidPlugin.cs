/*
 * Caches the current Unity Android activity in a static field, attaching the calling thread to the
 * JVM first.
 */
using UnityEngine;

public static class AndroidPlugin
{
	public static readonly AndroidJavaObject m_JC_Activity;
	static AndroidPlugin() 
	{
		AndroidJNI.AttachCurrentThread();
		using (AndroidJavaClass l_JC_Factory = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		{
			m_JC_Activity = l_JC_Factory.GetStatic<AndroidJavaObject> ("currentActivity");
		}
    }
}
