/*
 * Checks for a newer app version at start and on each resume. It downloads the text at updateUrl,
 * reads a version number from the first line and a link from the second. If that number exceeds
 * currentVersion, it shows yes/no window 321, whose Yes opens the link.
 */
using UnityEngine;
using System.Collections;

public class TelletiaUpdater : MonoBehaviour {

	public int currentVersion;
	public string updateUrl;
	public TextAsset windowTitle;
	public TextAsset textMessage;
	
	private string newVersionUrl;
	private Vector2 windowSize = new Vector2(400, 150);
	
	// Use this for initialization
	void Start () {
		MyGuiWindowManager.instance.onButtonWindowChanged +=
		    delegate(object sender, WindowManagerEvent e)
		    {
		    
		        if (e.windowID == 321) {
		            if ( e.buttonState == MyGuiWindowManager.WindowBtnState.Yes ) {
		                Application.OpenURL( newVersionUrl );
		            }
		            MyGuiWindowManager.instance.removeWindow( 321 );
		        }
		    
		    };
		    
		StartCoroutine( UpdaterCoroutine() );
	}
	
	public IEnumerator UpdaterCoroutine() {
		
		if ( Application.internetReachability == NetworkReachability.NotReachable ) {
			yield break;
		}
		
		// A random query value makes each request distinct so a cached copy is not returned.
		string url = updateUrl + "?" + UnityEngine.Random.Range(0, int.MaxValue );
		WWW www = new WWW(url);
		yield return www;
		
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError("Updater error : " + www.error);
		    yield break;
		}
		
		// Splits on both '\n' and '\r' with empties dropped, so files with either line ending give
		// the same lines; the first must be an integer.
		string[] lines = www.text.Split( new string[2] {"\n", "\r"}, System.StringSplitOptions.RemoveEmptyEntries );
		
		if ( lines.Length >= 2 ) {
			int updateVersion = currentVersion;
			if ( int.TryParse(lines[0], out updateVersion)  ) {
				if ( updateVersion > currentVersion ) {
					Debug.Log("Found new version");
					
					newVersionUrl = lines[1];
					 
					// Removes any open window 321 first so a resume check does not stack a second
					// one.
					MyGuiWindowManager.instance.removeWindow(321);
		            MyGuiWindowManager.instance.createMessageWindow( 321, windowSize, windowTitle.text , 
		                                                                textMessage.text, MyGuiWindowManager.WindowType.YesNoBtn);
					
				} else {
				 	Debug.Log("No update found"); 
				}
			} else 
				Debug.Log("Invalide File"); 
		}
	
	}
	
	void OnApplicationPause( bool pause ) { 
		if ( ! pause ) {
		  StartCoroutine( UpdaterCoroutine() );
		}
	}
	
	
	
	
	
	
	
}
