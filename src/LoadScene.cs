/*
 * Loads a scene asynchronously by name and, while it loads, covers the screen with an
 * immediate-mode GUI overlay: a solid background colour, a texture scaled to fit and an optional
 * indeterminate progress bar. LoadSceneByName sets isLoading and starts a coroutine that clears it
 * once the load operation completes. Update recomputes the bar rectangle and a ping-pong alpha
 * each frame while loading, and OnGUI draws with that alpha, optionally swallowing mouse events so
 * nothing underneath reacts.
 */
using UnityEngine;
using System.Collections; 

[AddComponentMenu("Telletia/Loading/Load Scene")]
public class LoadScene : MonoBehaviour {

	public enum horizontalAligment
	{
		none,
		left,
		center,
		right
	};

	public enum verticalAlignement
	{
		none,
		top,
		center,
		bottom
	};

	//The display depth for the GUI
	public GUISkin skin;
	public int depth;

	//Progressbar settings
	public bool useProgressbar = true;
	public Texture LoadTexture;
	public Color backgroundColor = Color.black;
	private Texture2D backgroundTex;

	public verticalAlignement progressbarVerticalAnchor;
	public horizontalAligment progressbarHorizontalAnchor;
	public Vector2 progressbarAnchorOffset;
	public Vector2 progressbarGroupSize;
	private Rect progressbarRect;

	public string progressbarBackgroundStyle = "progressbarBackground";
	public string progressbarForgroundStyle = "progressbarForground";


	public float barSize = 30.0f;
	public float animationTime = 1.0f;

	private float currentAlpha;

	//mouse input
	public bool overrideMouseInput = true;

    //variable readable to know if the scene is loading
    public bool isLoading = false;

	//Aysc
	private AsyncOperation async;

    //manager
    public TelletiaUiManager uiManager;

	//Initialisation
	void Start ()
	{
		//init progressbar values
		initScreenProgressbar ();
        // A 1x1 texture filled with backgroundColor and stretched over the whole screen in OnGUI;
        // it is built once in Start, so later colour changes are not picked up.
        backgroundTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        backgroundTex.SetPixel(0, 0, backgroundColor);
        backgroundTex.Apply();
	}

	//update the Progressbar effect if actualy loading
	void Update ()
	{
		if (useProgressbar && isLoading) {
			initScreenProgressbar ();
            // Alpha sweeps from 0 to 1 and back over twice animationTime, eased by SmoothStep;
            // with animationTime 1 it peaks at one second and returns to 0 at two.
            currentAlpha = Mathf.SmoothStep(0, 1, Mathf.PingPong(Time.time / animationTime, 1));
		}
	}

	//update implementation
	void OnGUI ()
	{
		//Update the GUI skin
		if (skin != null) {
			GUI.skin = skin;
		}

		//Set the GUI depth
		GUI.depth = depth;

		//Draw The Progressbar Screen effect
		if (isLoading) {

			Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);
			// The background is drawn first so the load texture sits on top of it.
			GUI.DrawTexture(screenRect, backgroundTex, ScaleMode.StretchToFill);
			GUI.DrawTexture(screenRect, LoadTexture, ScaleMode.ScaleToFit);
			
			if (useProgressbar)
            {
                if (uiManager != null) {
                    uiManager.setUiMatrix();
                }
				DrawProgressbarIndetermined (currentAlpha);
			}
			
			// Consuming mouse events here keeps GUI code handling the same event afterwards from
			// treating clicks as unused while loading.
			if (overrideMouseInput && Event.current.isMouse)
				Event.current.Use ();
				
			return;
		}
	}

	//Draw the Progressbar effect
	private void DrawProgressbar (float alpha)
	{
		GUIStyle backgroundStyle = GUI.skin.FindStyle (progressbarBackgroundStyle);
		GUIStyle forgroundStyle = GUI.skin.FindStyle (progressbarForgroundStyle);

		int progressbarWidth = (int)(progressbarRect.width * (1 - alpha));

		GUI.Label (progressbarRect, string.Empty, backgroundStyle);

		forgroundStyle.overflow.right = Mathf.Clamp (progressbarWidth, forgroundStyle.border.left + forgroundStyle.border.right - (int)progressbarRect.width, 0);
		GUI.Label (progressbarRect, string.Empty, forgroundStyle);
	}

	//Draw the Progressbar effect
	private void DrawProgressbarIndetermined (float alpha)
	{
		GUIStyle backgroundStyle = GUI.skin.FindStyle (progressbarBackgroundStyle);
		GUIStyle forgroundStyle = GUI.skin.FindStyle (progressbarForgroundStyle);

		// The bar slides across the remaining width: with a 300-wide rectangle, barSize 30 and
		// alpha 0.5 the bar starts 135 pixels from the left edge.
		int progressbarOffset = (int)((progressbarRect.width - barSize) * alpha);

		GUI.Label (progressbarRect, string.Empty, backgroundStyle);

		Rect forground = new Rect (progressbarRect);
		forground.width = barSize;
		forground.x += progressbarOffset ;

		GUI.Label (forground, string.Empty, forgroundStyle);
	}

	//Init the progressbar rect variable
	private void initScreenProgressbar ()
	{
		progressbarRect.width = progressbarGroupSize.x;
		progressbarRect.height = progressbarGroupSize.y;

		// The anchor fixes the rectangle's left and top edge, so right, bottom and center anchors
		// need negative offsets to keep the bar on screen or centred; the none anchor leaves x or
		// y unchanged.
		if (progressbarHorizontalAnchor == horizontalAligment.left) {
			progressbarRect.x = progressbarAnchorOffset.x;
		} else if (progressbarHorizontalAnchor == horizontalAligment.center) {
			progressbarRect.x = (Screen.width / 2) + progressbarAnchorOffset.x;
		} else if (progressbarHorizontalAnchor == horizontalAligment.right) {
			progressbarRect.x = Screen.width + progressbarAnchorOffset.x;
		}

		if (progressbarVerticalAnchor == verticalAlignement.bottom) {
			progressbarRect.y = Screen.height + progressbarAnchorOffset.y;
		} else if (progressbarVerticalAnchor == verticalAlignement.center) {
			progressbarRect.y = (Screen.height / 2) + progressbarAnchorOffset.y;
		} else if (progressbarVerticalAnchor == verticalAlignement.top) {
			progressbarRect.y = progressbarAnchorOffset.y;
		}
	}

	//Load the level with the Name string
	public void LoadSceneByName (string name)
	{
		isLoading = true;

		Debug.Log ("Start Loading :" + name);

		//Optionnal optimisation method
		Application.backgroundLoadingPriority = ThreadPriority.Low;

		//Start loading coroutine
		StartCoroutine (load (name));
	}

	//Coroutine to load scene in background
	private IEnumerator load (string name)
	{
		// Yielding the operation resumes the coroutine only once the load is done, and clearing
		// isLoading then turns the overlay off.
		async = Application.LoadLevelAsync (name);

        yield return async;

        isLoading = false;
		Debug.Log ("End Loading");
    }
}
