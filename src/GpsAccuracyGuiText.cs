/*
 * Shows a status line about the device location service in an on-screen area, through both the
 * immediate-mode GUI and an attached UILabel. On every GUI event, LoadTextAsset picks one of three
 * text assets based on the service status and splices the horizontal accuracy into the first.
 * OnGUI then draws optional backgrounds, drives the blink and fade effects through fadeFX, and
 * lays out the text, using a scroll view when the text is taller than its area. Update ends a
 * fade, disabling the component after a fade-out, and turns a one-finger drag inside the area into
 * scrolling by comparing it with the touches kept from the previous frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class GpsAccuracyGuiText : MonoBehaviour
{
    public int guiDepth;
    public GUISkin skin;

    public bool useBackground;
    public Texture background;
    private Texture2D backgroundTex;
    public bool useTextBackground;
    public Texture textBackground;
    private Texture2D textBackgroundTex;

    public string useStyle = "Box";
    public Color backgroundColor = Color.black;

    public TelletiaUiRect area;
    public ScaleMode imageScaleMode = ScaleMode.ScaleToFit;
    public Color textBackgroundColor = Color.black;
    public ScaleMode textImageScaleMode = ScaleMode.ScaleToFit;

    public TextAsset gpsAccuracyTextFile;
    public TextAsset gpsInitTextFile;
    public TextAsset gpsNotWorkTextFile;
    public bool autoFitWidth;
    public bool autoFitHeight;

    public bool useNativeResolutionTextRendering;
    public bool useFixFontSize;
    public Limit fontSizeRange = new Limit(1.0f, 100f);
    public bool useInchUnit;
    private float pointFontToInch = 1.0f/72.0f;

    public RectOffset scrollbarMargin;

    public bool isBlinking;
    private bool isBlinkingPreviousValue = false;
    public TelletiaGuiColorFx fadeFX;
    private bool isFading;
    private bool disableAfterFading;

    public TelletiaUiManager uiManager;

    public bool sendMessageOnClick;
    public SendMessageObject message;
    public bool interceptMouseEvent = true;

    [HideInInspector]
    public string stringText = string.Empty;

    private bool usedScroll;
    private List< Touch > previousTouches;
    private Vector2 scrollPosition = new Vector2();
    
	void	Start ()
	{
		// Background
		backgroundTex	= new Texture2D(1, 1, TextureFormat.ARGB32, false);
		// A 1×1 texture of one colour is stretched over a rectangle to fill it; Apply uploads the
		// pixel before the texture is drawn.
		backgroundTex.SetPixel(0, 0, backgroundColor);
		backgroundTex.Apply();
		
		// Text Background
		textBackgroundTex	= new Texture2D(1, 1, TextureFormat.ARGB32, false);
		textBackgroundTex.SetPixel(0, 0, textBackgroundColor);
		textBackgroundTex.Apply();

		// Starts empty so that the first frame with a touch finds no previous position and yields
		// a zero scroll delta.
		previousTouches = new List<Touch>();
	}
	
	void OnEnable ()
	{
		LoadTextAsset();
		// Aligns the blink memory with isBlinking, so OnGUI begins with no leftover blink to
		// finish when blinking is off.
		isBlinkingPreviousValue = isBlinking;
		fadeFX.FadeToStart();
	}

	public UILabel texte;
	
	public void LoadTextAsset ()
	{
		// Stays empty unless an asset exists for the current status, in which case both labels
		// show nothing.
		stringText = string.Empty;
		if( Input.location.status == LocationServiceStatus.Running )
		{
			LocationInfo info = Input.location.lastData;

			if( gpsAccuracyTextFile != null )
			{
				stringText = gpsAccuracyTextFile.text;
				// The asset text needs at least three '%' signs: part 0, the accuracy and part 3
				// are joined, and parts 1 and 2 are dropped. For example, "Accuracy: %a%b% m" with
				// accuracy 12 becomes "Accuracy: 12 m".
				string[] words = stringText.Split('%');
				stringText = words[0] + info.horizontalAccuracy +words[3];
			}
		}
		else if( Input.location.status == LocationServiceStatus.Initializing )
		{
			if( gpsInitTextFile != null )
				stringText = gpsInitTextFile.text;
		}
		else
		{
			if( gpsNotWorkTextFile != null )
				stringText = gpsNotWorkTextFile.text;
		}
		// The same text goes to the UILabel, so texte must be assigned before the component is
		// enabled.
		texte.text = stringText;
	}

	bool fadingDone;
	
	void OnGUI ()
	{
		// Reloading on every GUI event keeps the accuracy figure current without a separate timer.
		LoadTextAsset();
        GUI.depth = guiDepth;
        if (skin != null)
        {
            GUI.skin = skin;
        }
        if (isFading)
        {
            // Completion is only stored here; Update reads it on its next frame to end the fade
            // and, after FadeOut, to disable the component.
            fadingDone = fadeFX.processFade();
        }

        if (useBackground)
        {
            Rect bgRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
            GUI.DrawTexture(bgRect, backgroundTex, ScaleMode.StretchToFill);
            if (background != null)
            {
                GUI.DrawTexture(bgRect, background, imageScaleMode);
            }
        }

        if (uiManager != null)
        {
            uiManager.setUiMatrix();
        }
        if (autoFitWidth && uiManager != null)
        {
            // Auto-fit overwrites the area's size with uiManager's scaled screen size on each GUI
            // event, so any size set in the area is replaced on that axis.
            area.size.x = uiManager.ScaledScreenSize.x;
        }
        if (autoFitHeight && uiManager != null)
        {
            area.size.y = uiManager.ScaledScreenSize.y;
        }

        // isBlinkingPreviousValue keeps blink processing running after isBlinking is cleared,
        // until processBlink returns true with isBlinking off.
        if (isBlinking || isBlinkingPreviousValue)
        {
            if (fadeFX.processBlink() && !isBlinking)
            {
                isBlinkingPreviousValue = false;
            }
            if (isBlinking)
            {
                isBlinkingPreviousValue = true;
            }
        }

        Rect rect = area.uiRect;

        if (useTextBackground)
        {
            GUI.DrawTexture(rect, textBackgroundTex, ScaleMode.StretchToFill);
            if (textBackground != null)
            {
                GUI.DrawTexture(rect, textBackground, textImageScaleMode);
            }
        }

        // Copying the skin's style keeps the font-size change below from altering the shared skin.
        GUIStyle style = new GUIStyle(GUI.skin.FindStyle(useStyle));
        // On the native path the area is mapped to native coordinates and drawn under an identity
        // matrix, so text is laid out at device pixels; the previous matrix is restored
        // afterwards.
        if (useNativeResolutionTextRendering && uiManager != null)
        {
            Rect promotionRect = uiManager.mapToNativeCoord(area).uiRect;

            Matrix4x4 previousMatrix = GUI.matrix;
            GUI.matrix = Matrix4x4.identity;

            if (!useFixFontSize)
            {
                if (useInchUnit)
                {
                    // The size is converted to inches before fontSizeRange.Clamp and back to
                    // points afterwards, so the range is read in inches here and in points in the
                    // other branch. For example, size 12 at scale 2 sends 24 / 72 ≈ 0.333 into the
                    // clamp.
                    style.fontSize = Mathf.FloorToInt(fontSizeRange.Clamp(uiManager.ScaleFactor.y * style.fontSize * pointFontToInch) / pointFontToInch);
                }
                else
                {
                    style.fontSize = Mathf.FloorToInt(fontSizeRange.Clamp(uiManager.ScaleFactor.y * style.fontSize));
                }
            }
            
            float totalHeight = style.CalcHeight(new GUIContent(stringText), promotionRect.width);
            // When the text overflows, the content rect is narrowed by scrollbarMargin and its
            // height is measured again at that width, because narrower text wraps onto more lines.
            if (totalHeight > promotionRect.height)
            {
                Rect viewArea = new Rect(0.0f, 0.0f, promotionRect.width, totalHeight);
                viewArea = scrollbarMargin.Remove(viewArea);
                totalHeight = style.CalcHeight(new GUIContent( stringText), viewArea.width);
                viewArea.height = totalHeight;
                usedScroll = true;
                scrollPosition = GUI.BeginScrollView(promotionRect, scrollPosition, viewArea);
                GUI.Label(viewArea, stringText, style);
                GUI.EndScrollView();
            }
            else
            {
                usedScroll = false;
                GUI.Label(promotionRect, stringText, style);
            }

            GUI.matrix = previousMatrix;
        }
        else
        {
            float totalHeight = style.CalcHeight(new GUIContent(stringText), rect.width);
            if (totalHeight > rect.height)
            {
                Rect viewArea = new Rect(0.0f, 0.0f, rect.width, totalHeight);
                viewArea = scrollbarMargin.Remove(viewArea);
                totalHeight = style.CalcHeight(new GUIContent( stringText), viewArea.width);
                viewArea.height = totalHeight;
                usedScroll = true;
                scrollPosition = GUI.BeginScrollView(rect, scrollPosition, viewArea);
                GUI.Label(viewArea, stringText, style);
                GUI.EndScrollView();
            }
            else
            {
                usedScroll = false;
                GUI.Label(rect, stringText, style);
            }
        }

        // The invisible click button uses rect rather than the native-mapped rect, and it is drawn
        // under whatever matrix is in force after the text.
        if (sendMessageOnClick && GUI.Button(rect, string.Empty, GUIStyle.none))
        {
            Debug.Log("Send Message");
            message.Send();
        }

        GUI.matrix = Matrix4x4.identity;

        // This full-screen invisible button is drawn last under the identity matrix, so it takes
        // any click on screen that earlier controls in this pass left unused.
        if (interceptMouseEvent)
        {
            GUI.Button(new Rect(0.0f, 0.0f, Screen.width, Screen.height), string.Empty, GUIStyle.none);
        }
    }

	public void Show ()
	{   
		enabled = true;
	}
	
	public void Hide ()
	{
		enabled = false;
	}
	
	public void FadeIn()
	{
		// Enabling comes first because OnGUI, which advances the fade, runs only while the
		// component is enabled.
		enabled = true;
		disableAfterFading = false;
		fadeFX.FadeToStart();
        isFading = true;
        fadingDone = false;
	}
	
	public void FadeOut()
	{
		fadeFX.FadeToEnd();
        isFading = true;
		disableAfterFading = true;
		fadingDone = false;
	}

    void Update ()
    {
    	// fadingDone is set in OnGUI, so a fade ends on the Update after the GUI pass that
    	// completed it.
    	if( isFading && fadingDone )
    	{
    		isFading = false;
    		if( disableAfterFading )
    		{
    			enabled = false;
    		}
    	}

        if (Input.touchCount == 1)
        {
            Vector2 mousePosition = Input.GetTouch(0).position;
            // Touch y counts from the bottom while GUI rects count from the top, so y is flipped:
            // on a 1080-pixel-high screen a touch at y 1000 becomes 80.
            mousePosition.y = Screen.height - Input.GetTouch(0).position.y;
            Vector2 delta = EstimatedTouchDeltaPosition(Input.GetTouch(0));
            Rect screenArea;
            if (uiManager != null)
            {
                screenArea = uiManager.mapToNativeCoord(area).uiRect;
            }
            else
            {
                screenArea = area.uiRect;
            }
            if (screenArea.Contains(mousePosition))
            {
                // Adding the finger's movement moves the scroll offset with the drag; a finger
                // that was not present last frame adds zero.
                scrollPosition += delta;
            }
        }

        UpdatePreviousTouch();
    }

    private Vector2 EstimatedTouchDeltaPosition(Touch touchInput)
    {
        // Matching by fingerId rather than array index pairs the same finger across frames.
        int id = previousTouches.FindIndex(obj => obj.fingerId == touchInput.fingerId);
        if (id != -1)
        {
            return touchInput.position - previousTouches[id].position;
        }
        return Vector2.zero;
    }

    private void UpdatePreviousTouch()
    {
        if (Input.touchCount > 0)
        {
            // Copies this frame's touches for the next frame's delta; with no touches the list is
            // cleared, so a new finger starts from zero.
            previousTouches = new List<Touch>(Input.touches);
        }
        else
        {
            previousTouches.Clear();
        }
    }
}
