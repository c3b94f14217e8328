/*
 * Repeats messages while the button is held, and sends a second set during one interval after
 * release.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class RepeatButton : MonoBehaviour {

	public SendMessageObject[] SendMessagesOnRepeatedClicks;
    public SendMessageObject[] SendMessagesOnNotClicked;

	private bool mIsPressed;
	private float mNextClick;
	public float interval = 0.1f;

    void OnPress(bool isPressed)
    {
		mIsPressed = isPressed;
		// Example with interval 0.1: pressing at 2.0 sends the first repeat at 2.1; releasing at
		// 3.0 sends the not-clicked messages on every frame until 3.1.
		mNextClick = Time.realtimeSinceStartup + interval;
    }

	void Update() {
		if (mIsPressed && Time.realtimeSinceStartup >= mNextClick) {
            mNextClick = Time.realtimeSinceStartup + interval;
            foreach (SendMessageObject s in SendMessagesOnRepeatedClicks)
            {
                s.Send();
            }
		} else if (!mIsPressed && Time.realtimeSinceStartup < mNextClick) {
            foreach (SendMessageObject s in SendMessagesOnNotClicked)
            {
                s.Send();
            }
		}

    }
}
