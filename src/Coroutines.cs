using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Queue-based coroutine runner. Items added through Add start on the next Update of the single
/// manager instance.
/// </summary>
public class Coroutines : MonoBehaviour
{
    private static List<IEnumerator> ms_CoroutinesInQueue = new List<IEnumerator>();
    private static List<IEnumerator> ms_CoroutinesRunning = new List<IEnumerator>();
    private static Coroutines ms_Instance = null;

    protected virtual void Awake()
    {
        // The last instance to awake becomes the manager; it replaces any earlier one.
        ms_Instance = this;
    }

    protected virtual void OnDestroy()
    {
        ms_Instance = null;
    }

    //***** Create an instance if needed
    public static void Create()
    {
        GameObject l_Go_Coroutines = new GameObject("Coroutines");
        ms_Instance = l_Go_Coroutines.AddComponent<Coroutines>();
        Logging.PrintLog(Logging.Type_Log.WARNING, "Coroutines", "Automatic " + ms_Instance + " manager creation")(Logging.Msg);
    }

    //***** Start the coroutine given, and when it ends, remove it from the running coroutines list
    //***** p_Coroutine: the coroutine started
    //***** return : the coroutine started
    private IEnumerator CallAndRemoveCoroutine(IEnumerator p_Coroutine)
    {
        // Waits for the inner coroutine to finish before removing it, so IsFinished is still false
        // while it runs.
        yield return StartCoroutine(p_Coroutine);

        if (ms_CoroutinesRunning.Contains(p_Coroutine))
        {
            ms_CoroutinesRunning.Remove(p_Coroutine);
        }
        else
        {
            Logging.PrintLog(Logging.Type_Log.ERROR, this, "Coroutine to remove is not found")(Logging.Msg, this);
        }
    }

    protected void Update()
    {
        // Take all coroutines in waiting queue, put them in running queue and remove them from waiting queue
        for (int i = 0; i < ms_CoroutinesInQueue.Count; )
        {
            IEnumerator l_CoroutineToStart = ms_CoroutinesInQueue[i];
            ms_CoroutinesRunning.Add(l_CoroutineToStart);
            ms_CoroutinesInQueue.Remove(l_CoroutineToStart);

            StartCoroutine(CallAndRemoveCoroutine(l_CoroutineToStart));
        }
    }

    //***** Add a coroutine to the coroutine list
    //***** p_Coroutine: coroutine to add to the list of coroutines pending
    public static void Add(IEnumerator p_Coroutine)
    {
        // Creates the manager on demand, so Add works without a scene object.
        if (ms_Instance == null) Create();

        ms_CoroutinesInQueue.Add(p_Coroutine);
    }

    //***** Return true if the coroutine is not in one of the lists
    //***** p_Coroutine: coroutine to search in the lists
    //***** return true if the coroutine is not in one of the lists
    public static bool IsFinished(IEnumerator p_Coroutine)
    {
        // A coroutine that was never added also counts as finished.
        return !ms_CoroutinesInQueue.Contains(p_Coroutine) && !ms_CoroutinesRunning.Contains(p_Coroutine);
    }

    //***** Wait until the coroutine passed in parameter is started and finished
    //***** p_Coroutine: coroutine to wait to finish
    //***** return coroutine which return the statut of waiting
    public static IEnumerator WaitUntilFinished(IEnumerator p_Coroutine)
    {
        while (!IsFinished(p_Coroutine))
        {
            yield return null;
        }
    }

    //***** Add a coroutine and wait until it's finished
    //***** p_Coroutine: coroutine to wait to finish
    //***** return promise of a coroutine which return the statut of waiting
    public static Coroutine AddAndWaitUntilFinished(IEnumerator p_Coroutine)
    {
        Add(p_Coroutine);
        // Waiting runs on the manager, so destroying it stops the wait.
        return ms_Instance.StartCoroutine(WaitUntilFinished(p_Coroutine));
    }

    //***** Return the number of the coroutine in the queue
    //***** return the number of the coroutine in the queue
    public static int NbInQueue()
    {
        return ms_CoroutinesInQueue.Count;
    }

    //***** Return the number of the coroutine in the running list
    //***** return the number of the coroutine in the running list
    public static int NbRunning()
    {
        return ms_CoroutinesRunning.Count;
    }
}
