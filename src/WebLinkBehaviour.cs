/*
 * Opens a configured web link through the system, automatically after a delay on enable when
 * autoStart is set. Afterward, each configured message is sent when sendMessagesWhenDone is set.
 */
using UnityEngine;
using System;

[AddComponentMenu("Telletia")]
[RequireComponent(typeof(Renderer), typeof(Collider))]
public class WebLinkBehaviour : MonoBehaviour
{
    public bool autoStart;
    public float delay;

    public string myLink;

    public bool sendMessagesWhenDone;
    public SendMessageObject[] messages;

    void OnEnable()
    {
        // Invoke calls by name after delay seconds, and schedules again on every enable.
        if (autoStart)
            Invoke("ShowLink", delay);
    }

    public void ShowLink()
    {
        ShowCustomLink(myLink);
    }

    public void ShowCustomLink(string link)
    {
        // The Uri constructor throws on a relative or malformed link, and then nothing is opened
        // or sent.
        Uri url = new Uri(link);
        Application.OpenURL(url.AbsoluteUri); 
        if (sendMessagesWhenDone)
        {
            foreach (SendMessageObject msg in messages)
            {
                msg.Send();

            }
        }
    }
}
