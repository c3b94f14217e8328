/*
 * Opens the URL set in the inspector with Application.OpenURL when asked.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour {

	public string m_s_Url;

    public void LaunchUrl() {
        if (m_s_Url != string.Empty) {
            Application.OpenURL(m_s_Url);
        }
    }
}
