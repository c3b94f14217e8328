using System.Collections;
using UnityEngine;

/// <summary>
///   Use this for playing animations created in Unity 3.x.
/// </summary>
[AddComponentMenu("Telletia/Animation/Play Animation")]
public class PlayAnimation : MonoBehaviour
{
	public bool autoStart = true;
	
    /// <summary>
    ///   The target.
    /// </summary>
    public Animation target;

    /// <summary>
    ///   The animation name.
    /// </summary>
    public string animationName = string.Empty;

    /// <summary>
    ///   The blend time.
    /// </summary>
    public float blendTime;

    /// <summary>
    ///   The delay before play.
    /// </summary>
    public float delayBeforePlay;

    /// <summary>
    ///   The anim speed.
    /// </summary>
    public float animSpeed = 1.0f;
    
    /// <summary>
    ///   Whether to broadcast a message when the animation is finished
    /// </summary>
    public bool sendMessageOnFinish;

    /// <summary>
    ///   The message to send when the animation finishes
    /// </summary>
    public SendMessageObject[] messages;

    private bool playing;
    private bool waitingForDelay;

    /// <summary>
    ///   Set starting time to the end of the animation if animSpeed is playing in reverse.
    /// </summary>
    private void Start()
    {
        // A reversed clip starts at its end so that it plays back to the start.
        if (animSpeed < 0)
        {
            target[animationName].normalizedTime = 1;
        }
		
        if (autoStart)
		    PlayTargetAnimation();
    }

    /// <summary>
    ///   Test for the end of the animation. If it has ended and we have a message to send, send it.
    /// </summary>
    private void Update()
    {
        if (playing)
        {
            // A ClampForever clip never stops playing, so it counts as done once it reaches its end
            // (normalized time 1), or its start when played in reverse; for other modes the end of
            // play is the signal.
            bool finished = target[animationName].wrapMode == WrapMode.ClampForever && (animSpeed < 0 ? target[animationName].normalizedTime <= 0 : target[animationName].normalizedTime >= 1) ||
                            target.IsPlaying(animationName) == false;

            if (finished)
            {
                // Send messages
                if (sendMessageOnFinish)
                {
                    // messages must not be null when sendMessageOnFinish is set, or this loop
                    // throws.
                    foreach (SendMessageObject obj in messages)
                    {
                        obj.Send();
                    }
                }

                playing = false;
            }
        }
    }

    /// <summary>
    ///   Plays the target animation.
    /// </summary>
    private void PlayTargetAnimation()
    {
        StartCoroutine(PlayWithDelay());
    }

    /// <summary>
    ///   Stops the target animation.
    /// </summary>
    private void StopTargetAnimation()
    {	
		target.Stop(animationName);		

        playing = false;
    }

    /// <summary>
    ///   Coroutine for playing the animation, after waiting for delay.
    /// </summary>
    /// <returns> Used by coroutine. </returns>
    private IEnumerator PlayWithDelay()
    {
        // Covers the delay, so IsPlaying already returns true before the clip starts.
        waitingForDelay = true;
        yield return new WaitForSeconds(delayBeforePlay);
        // The speed is set at the end of the delay, so it wins over any change made during the
        // wait.
        target[animationName].speed = animSpeed;
        // CrossFade blends from whatever is playing over blendTime seconds instead of cutting.
        target.CrossFade(animationName, blendTime);
        waitingForDelay = false;
        playing = true;
    }

    /// <summary>
    ///   Gets whether the animation is playing.
    /// </summary>
    /// <returns> Whether it is playing. </returns>
    public bool IsPlaying()
    {
        return target.IsPlaying(animationName) || waitingForDelay;
    }

    /// <summary>
    ///   Rewind the animation.
    /// </summary>
    public void RewindTargetAnimation()
    {
        target.Rewind(animationName);
    }

    /// <summary>
    ///   Sample the animation at the begin frame to make it look right
    ///   when generating the final models.
    /// </summary>
    public void SampleBegin()
    {
        Sample(0.0f);
    }

    /// <summary>
    ///   Sample the animation at the end frame to make it look right
    ///   when generating the final models.
    /// </summary>
    public void SampleEnd()
    {
        Sample(target[animationName].length);
    }

    /// <summary>
    ///   Stops and plays the animation from the begining.
    /// </summary>
    /// <param name="time"> The time. </param>
    public void Sample(float time)
    {
        // Turns the state on just long enough to sample one pose, then off again, so the pose
        // stays without the clip advancing.
        target[animationName].enabled = true;
        target[animationName].time = time;
        target[animationName].weight = 1.0f;
        target.Sample();
        target[animationName].enabled = false;
    }
}
