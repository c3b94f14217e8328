/*
 * Slides a menu panel between two anchor transforms and fades an optional background widget along
 * with it, driven by a four-value state. Open, Close, Toggle and their variants all go through the
 * State setter, which runs DoAction only when the state actually changes. DoAction either snaps
 * straight to a resting state or starts NGUI tweens for Opening and Closing. When a tween
 * finishes, OnAnimationTweenEnd turns the transitional state into its resting one and applies the
 * same end layout. Update keeps the panel pinned to the anchor of a resting state every frame.
 */
using UnityEngine;

public class MenuSideTween : MonoBehaviour {

	public Transform tweenTarget;
    public Transform openTarget;
    public Transform closeTarget;
    public UIWidget menuBackground;

    public enum MenuSideState
    {
        Closed,
        Closing,
        Opening,
        Opened
    }

    /// <summary>
    /// Serialized so the inspector chooses the state the menu starts in; OnEnable applies it.
    /// </summary>
    [SerializeField]
    private MenuSideState currentState;
    private bool isInit;
    public float duration = 0.4f;
    public bool disableAfterClose = true;

    /// <summary>
    /// Alpha the background returns to when open; init overwrites it once with the widget's
    /// authored alpha, before any Closed state can set the alpha to 0.
    /// </summary>
    private float defautBackgroundAlpha = 1f;

    void Start () {
	
	}

    /// <summary>
    /// The current state is applied again on every enable. If tweenTarget is this object and
    /// disableAfterClose is set, closing deactivates this component too, so reopening it comes back
    /// through here.
    /// </summary>
    void OnEnable()
    {
        if (!isInit)
        {
            init();
        }
        DoAction();
    }

    /// <summary>
    /// Runs once. It makes the tween target default to this object's own transform when none is
    /// assigned.
    /// </summary>
    void init()
    {
        isInit = true;
        if (tweenTarget == null)
            tweenTarget = transform;

        if (menuBackground != null)
            defautBackgroundAlpha = menuBackground.alpha;

        DoAction();
    }

    public MenuSideState State
    {
        get
        {
            return currentState;
        }
        set
        {
            // Assigning the same state again does nothing, so Open(true) while already Opening
            // does not restart the tween.
            if (value != currentState)
            {
                currentState = value;
                DoAction();
            }
        }
    }

    void DoAction()
    {
        if (currentState == MenuSideState.Closed)
        {
            if(disableAfterClose)
                tweenTarget.gameObject.SetActive(false);

            if (menuBackground != null)
            {
                menuBackground.alpha = 0f;
                menuBackground.gameObject.SetActive(false);
            }

        }
        else if(currentState == MenuSideState.Opened)
        {
            tweenTarget.transform.position = openTarget.position;
            tweenTarget.gameObject.SetActive(true);

            if (menuBackground != null)
            {
                menuBackground.alpha = defautBackgroundAlpha;
                menuBackground.gameObject.SetActive(true);
            }
        }

        else if(currentState == MenuSideState.Opening)
        {
            tweenTarget.gameObject.SetActive(true);
            // Each animated move starts from the opposite anchor, not from wherever the panel
            // currently is.
            TweenTransform tween = TweenTransform.Begin(tweenTarget.gameObject, duration, closeTarget, openTarget);
            // The finished callback is added as one-shot, so each started tween reports back once.
            EventDelegate.Add(tween.onFinished, OnAnimationTweenEnd, true);

            if (menuBackground != null)
            {
                menuBackground.gameObject.SetActive(true);
                // Fades from the background's current alpha to the stored open alpha over the same
                // duration as the slide.
                TweenAlpha.Begin(menuBackground.gameObject, duration, defautBackgroundAlpha);   
            }


        }
        else if(currentState == MenuSideState.Closing)
        {
            tweenTarget.gameObject.SetActive(true);
            TweenTransform tween = TweenTransform.Begin(tweenTarget.gameObject, duration, openTarget, closeTarget);
            EventDelegate.Add(tween.onFinished, OnAnimationTweenEnd, true);

            if (menuBackground != null)
            {
                menuBackground.gameObject.SetActive(true);
                TweenAlpha.Begin(menuBackground.gameObject, duration, 0f);
                
            }
                

        }
    }

    /// <summary>
    /// The state read here decides which end layout is applied, not the direction of the tween that
    /// finished; each transitional state ends in its resting one.
    /// </summary>
    void OnAnimationTweenEnd()
    {
        if(currentState == MenuSideState.Closed || currentState == MenuSideState.Closing)
        {
            currentState = MenuSideState.Closed;

            if (disableAfterClose)
                tweenTarget.gameObject.SetActive(false);

            if (menuBackground != null)
            {
                menuBackground.alpha = 0f;
                menuBackground.gameObject.SetActive(false);
            }
        }
        else if(currentState == MenuSideState.Opened || currentState == MenuSideState.Opening)
        {
            currentState = MenuSideState.Opened;
            tweenTarget.transform.position = openTarget.position;
            tweenTarget.gameObject.SetActive(true);

            if (menuBackground != null)
            {
                menuBackground.alpha = defautBackgroundAlpha;
                menuBackground.gameObject.SetActive(true);
            }
        }
    }

    public void Open(bool anim = true)
    {
        if (anim)
        {
            State = MenuSideState.Opening;
        }
        else
        {
            State = MenuSideState.Opened;
        }
    }
    public void Close(bool anim = true)
    {
        if (anim)
        {
            State = MenuSideState.Closing;
        }
        else
        {
            State = MenuSideState.Closed;
        }
    }

    /// <summary>
    /// Skips only when fully Opened; when already Opening, the State setter ignores the repeat
    /// anyway.
    /// </summary>
    public void OpenWithAnimation()
    {
        if(currentState != MenuSideState.Opened)
            Open(true);
    }

    public void OpenImmediate()
    {
        Open(false);
    }

    public void CloseWithAnimation()
    {
        if(currentState != MenuSideState.Closed)
            Close(true);
    }

    public void CloseImmediate()
    {
        Close(false);
    }

    /// <summary>
    /// Transitional states count as their destination, so Closing toggles to open and Opening
    /// toggles to closed. Example: Toggle(true) while Opening sets Closing and starts a tween from
    /// openTarget to closeTarget.
    /// </summary>
    public void Toggle(bool anim = true)
    {
        if (currentState == MenuSideState.Closed || currentState == MenuSideState.Closing)
        {
            Open(anim);
        }
        else if(currentState == MenuSideState.Opened || currentState == MenuSideState.Opening)
        {
            Close(anim);
        }
    }

    public void ToggleWithAnimation()
    {
        Toggle(true);
    }


    public void ToggleImmediate()
    {
        Toggle(false);
    }


    /// <summary>
    /// Only resting states are pinned; during Opening or Closing the tween controls the position.
    /// </summary>
    public void Update()
    {
        if(currentState == MenuSideState.Closed)
        {
            tweenTarget.transform.position = closeTarget.position;
        }
        if(currentState == MenuSideState.Opened)
        {
            tweenTarget.transform.position = openTarget.position;
        }
    }
}
