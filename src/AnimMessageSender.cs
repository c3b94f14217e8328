using UnityEngine;

/// <summary>
/// Checks its items every frame, so each sends its in and out messages as its animation's time
/// enters and leaves the item's range.
/// </summary>
[AddComponentMenu("Telletia/Communication/Anim Message Sender")]
public class AnimMessageSender : MonoBehaviour
{
    public AnimMessageSenderMultiItem[] items = new AnimMessageSenderMultiItem[0];

    void Update()
    {
        foreach (AnimMessageSenderMultiItem item in items)
        {
            item.Check();
        }
    }

    public void StopCheck()
    {
        foreach (AnimMessageSenderMultiItem item in items)
        {
            item.StopCheck();
        }
    }

    public void StartCheck()
    {
        foreach (AnimMessageSenderMultiItem item in items)
        {
            item.StartCheck();
        }
    }
}
