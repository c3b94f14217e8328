// Stands in for NGUI's UILocalize: shows its key's text in the current language in the label beside it.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key;
    bool m_started;

    void OnEnable() { if (m_started) OnLocalize(); }
    void Start() { m_started = true; OnLocalize(); }

    // Called when the language changes.
    internal void OnLocalize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
    }
}
