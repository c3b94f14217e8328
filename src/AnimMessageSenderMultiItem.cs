using UnityEngine;

#region

using System;
#endregion
//. Multi items for AnimMessageSender
[Serializable]
public class AnimMessageSenderMultiItem
{
    public Animation animationTarget;
    public string animationName = string.Empty;
    public float minimumTime = -1;
    public float maximumTime = -1;
    public Transform target;
    public string inMsg = string.Empty;
    public string outMsg = string.Empty;
    public bool inRange = false;
    private float currentAnimationTime;
	private bool check = true ;
	
	public void StopCheck() {
		check = false ;	
	}
	public void StartCheck() {
		check = true ;	
	}
	

    /// <summary>
    /// Does nothing while checking is stopped; inRange keeps its last value, so no out message is
    /// sent for a range left during the pause.
    /// </summary>
    public void Check()
    {
		if (check == false) return ;
		
        // If the target and animation target are not null, the animation is playing and values are correc
        if (target != null && animationTarget != null && animationTarget.IsPlaying(animationName) && minimumTime < maximumTime)
        {
            // Find the actual time within the cycle, assuming there can be more than one.
            currentAnimationTime = animationTarget[animationName].time % animationTarget[animationName].length;

            // Both bounds are exclusive, so a time exactly at minimumTime or maximumTime counts as
            // out of range. Example: with range 1 to 2 and length 3, time 4.5 wraps to 1.5 and is
            // in range.
            if (currentAnimationTime > minimumTime && currentAnimationTime < maximumTime)
            {
	
                // The in message fires once on entering, not every frame inside the range.
                if (inRange == false)
                {
                    // We are now in range, so lets send messages if we have them.
                    inRange = true;
                    if (inMsg != string.Empty)
                    {
                        target.SendMessage(inMsg, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            else
            {
                if (inRange == true)
                {
                    // We were in range and are now out of range so send out message and clear flag
                    inRange = false;
                    if (outMsg != string.Empty)
                    {
                        target.SendMessage(outMsg, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }

        }
    }

}
