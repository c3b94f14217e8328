using UnityEngine;

/// <summary>
/// Base of the managers that exist once: the first one to wake becomes instance, and it is cleared
/// when that one is destroyed.
/// </summary>
public class TelletiaManagerTemplate<T> : MonoBehaviour where T : TelletiaManagerTemplate<T>
{
    private static T ms_instance;

    public static T instance
    {
        get { return ms_instance; }
    }

    protected virtual void Awake()
    {
        if (ms_instance == null)
        {
            ms_instance = (T)this;
        }
    }

    protected void OnDestroy()
    {
        if (ms_instance == this)
        {
            ms_instance = null;
        }
    }
}
