using UnityEngine;

[System.Serializable]
public class ClickListenerItem
{
    public Transform target;
    public string message = string.Empty;
    public string argument = string.Empty;

    public void Send()
    {
        if (target != null && message != string.Empty)
        {
            target.SendMessage(message, argument);
        }
    }
}

/// <summary>
/// Sends its items' messages when ClickManager reports a tap on this object (ItemClick).
/// </summary>
[AddComponentMenu("Telletia/Interactions/Click Listener")]
public class ClickListener : MonoBehaviour
{
    public ClickListenerItem[] items = new ClickListenerItem[0];

    void ItemClick()
    {
        foreach (ClickListenerItem item in items)
        {
            item.Send();
        }
    }
}
