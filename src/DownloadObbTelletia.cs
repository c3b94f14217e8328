/*
 * Runs the startup check for the expansion (OBB) file on Android. On each enable, ProcessInit
 * looks up the expansion folder and the main OBB file. If the main file exists it starts
 * loadLevel; otherwise it asks the user through yes/no window 120. Start subscribes to window
 * button events: window 110 quits, and a Yes on window 120 calls FetchOBB and starts loadLevel.
 * loadLevel polls until the main file appears, loads it through WWW while feeding uiLoading,
 * extracts the QCAR folder into persistent data and loads the next scene.
 */
using System.Collections;
using UnityEngine;

public class DownloadObbTelletia : MonoBehaviour
{
    /// <summary>
    /// Expansion folder set by ProcessInit; loadLevel polls with it, so ProcessInit must have set
    /// it before any loadLevel runs.
    /// </summary>
    string expPath;
	string logtxt;
	/// <summary>
	/// Set by the first ProcessInit that gets past the path checks, so later enables neither log
	/// again nor start a second loadLevel when the main file already exists.
	/// </summary>
	bool alreadyLogged = false;
	/// <summary>
	/// Lets only the first loadLevel that finds the main file load it and change scene; any later
	/// coroutine that reaches this point just ends.
	/// </summary>
	bool downloadStarted = false;

    public LoadingGui uiLoading;
    public Vector2 msgWindowSize = new Vector2(450, 150);
    public TextAsset errorTitle;
    public TextAsset infoTitle;
    public TextAsset externalStorageError;
    public TextAsset downloadWarningMsg;
	
	private string debugGuiText= "waiting";

    private void Start()
    {
        MyGuiWindowManager.instance.onButtonWindowChanged +=
        delegate(object sender, WindowManagerEvent e)
        {
            if (e.windowID == 110)
            {
                MyGuiWindowManager.instance.removeAllWindow();
                Application.Quit();
            }
            if (e.windowID == 120)
            {
                MyGuiWindowManager.instance.removeAllWindow();
                if (e.buttonState == MyGuiWindowManager.WindowBtnState.Yes)
                {
                    GooglePlayDownloader.FetchOBB();
                    StartCoroutine(loadLevel());
                }
                else
                {
                    Application.Quit();
                }

            }
        };
    }

	/// <summary>
	/// Runs on every enable, not once, which is why the flags above guard the work.
	/// </summary>
	void OnEnable() {
		ProcessInit();
	}
	
	void ProcessInit () {
        uiLoading.loadingBarType = LoadingGui.LoadingGuiType.Normal;
        uiLoading.LoadingPercent = 0f;
        uiLoading.enabled = true;

		// Off Android there is no expansion path, so the only way forward is the OK button of
		// window 110, which quits.
		if ( ! GooglePlayDownloader.RunningOnAndroid() ) {
            MyGuiWindowManager.instance.createMessageWindow(110, msgWindowSize, errorTitle.text, "Use GooglePlayDownloader only on Android device!", MyGuiWindowManager.WindowType.okBtn);
			return;
		}
		
		expPath = GooglePlayDownloader.GetExpansionFilePath();

        // A null folder is reported with the externalStorageError text in window 110, whose button
        // quits.
        if (expPath == null) {
            MyGuiWindowManager.instance.createMessageWindow(110, msgWindowSize, errorTitle.text,externalStorageError.text, MyGuiWindowManager.WindowType.okBtn);
            return;
		}

        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

		if (!alreadyLogged)
		{
			alreadyLogged = true;
            Debug.Log("expPath = " + expPath);
			if (mainPath != null ) {

                Debug.Log("Main = " + mainPath);
                // Logs the main path relative to the expansion folder; Substring relies on
                // mainPath being at least as long as expPath.
                Debug.Log("Main = " + mainPath.Substring(expPath.Length));

                StartCoroutine(loadLevel());
            }
		}

        // No main file yet: the Yes answer of window 120 starts the fetch and loadLevel, No quits.
        if (mainPath == null)
        {
            MyGuiWindowManager.instance.createMessageWindow(120, msgWindowSize, infoTitle.text, downloadWarningMsg.text, MyGuiWindowManager.WindowType.YesNoBtn);
        }
	}
		
	
	protected IEnumerator loadLevel() {
		string mainPath;
        do
        {
            
            // Polls every half second and keeps looping as long as GetMainOBBPath returns null.
            yield return new WaitForSeconds(0.5f);
            
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

            Debug.Log("waiting mainPath " + mainPath);
        }
        while (mainPath == null);
		
		if (!downloadStarted)
		{
			downloadStarted = true;
			string uri = "file://" + mainPath;
            Debug.Log("downloading " + uri);
			// Reads the local OBB file through a file URI with cache version 0.
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);

            uiLoading.loadingBarType = LoadingGui.LoadingGuiType.Normal;
            uiLoading.LoadingPercent = 0f;
            uiLoading.enabled = true;

            while (!www.isDone)
            {
                uiLoading.LoadingPercent = www.progress;
                yield return new WaitForFixedUpdate();
            }
			
            if ( ! string.IsNullOrEmpty(www.error) ) {
                Debug.Log("wwww error " + www.error);
                MyGuiWindowManager.instance.createMessageWindow(110, msgWindowSize, "Error", "Download process error\n" + www.error, MyGuiWindowManager.WindowType.okBtn);
                yield break;
            }

		    // The bar switches to undetermined mode because the extraction and scene load that
		    // follow report no progress.
		    uiLoading.loadingBarType = LoadingGui.LoadingGuiType.UndeterminedNative;
		    uiLoading.enabled = true;

		    CopyVuforiaDataset();
		    // Loads the scene that follows the current one in build order.
		    Application.LoadLevel(Application.loadedLevel + 1);
		}   
    }

    /// <summary>
    /// Deletes any earlier QCAR copy first so the folder holds only what is extracted from the
    /// streaming assets QCAR folder into persistent data.
    /// </summary>
    void CopyVuforiaDataset() {
        
        if ( System.IO.Directory.Exists( Application.persistentDataPath + "/QCAR/" ) ) {
            System.IO.Directory.Delete( Application.persistentDataPath + "/QCAR/", true );
        }
        
		TelletiaZipBehaviour.ExtractAndroidStreamingAssetFolder( "QCAR/", Application.persistentDataPath + "/QCAR/" );
    }
}
