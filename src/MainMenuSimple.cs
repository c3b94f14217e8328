using UnityEngine;

/// <summary>
/// The OnGUI main menu: a BasicMenuButton that IsMasked hides, e.g. while a 360 view is shown.
/// </summary>
[AddComponentMenu("Telletia/GUI/Main Menu Simple")]
public class MainMenuSimple : BasicMenuButton {

    public bool IsMasked;

    protected override void OnGUI()
    {
        if (!IsMasked)
        {
            base.OnGUI();
        }
    }
}
