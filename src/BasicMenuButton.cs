using UnityEngine;

/// <summary>
/// One button of a BasicMenuButton: it shows contentOn or contentOff after its state and sends its
/// messages when pressed.
/// </summary>
[System.Serializable]
public class buttonItem
{
    public enum buttonItemState { On, Off }

    public string name = string.Empty;
    public buttonItemState state = buttonItemState.Off;
    public GUIContent contentOn = new GUIContent();
    public GUIContent contentOff = new GUIContent();
    public SendMessageObject[] messages = new SendMessageObject[0];

    public GUIContent content
    {
        get { return state == buttonItemState.On ? contentOn : contentOff; }
    }
}

/// <summary>
/// An OnGUI menu of named buttons laid out in area, side by side or one under the other; it only
/// draws and answers while enabled.
/// </summary>
[AddComponentMenu("Telletia/GUI/Basic Menu Button")]
public class BasicMenuButton : MonoBehaviour {

    public GUISkin skin;
    public string useStyle = "button";
    public int depth;
    public TelletiaUiRect area = new TelletiaUiRect();
    public TelletiaUiManager uiManager;
    public bool vertical;
    public float spacing;
    public buttonItem[] buttons = new buttonItem[0];

    public buttonItem GetButtonItem(string p_name)
    {
        foreach (buttonItem item in buttons)
        {
            if (item.name == p_name)
            {
                return item;
            }
        }
        return null;
    }

    protected virtual void OnGUI()
    {
        if (skin != null)
        {
            GUI.skin = skin;
        }
        GUI.depth = depth;
        if (uiManager != null)
        {
            uiManager.setUiMatrix();
        }
        Rect rect = area.uiRect;
        int count = Mathf.Max(buttons.Length, 1);
        Rect button = vertical
            ? new Rect(rect.x, rect.y, rect.width, (rect.height - spacing * (count - 1)) / count)
            : new Rect(rect.x, rect.y, (rect.width - spacing * (count - 1)) / count, rect.height);
        foreach (buttonItem item in buttons)
        {
            if (GUI.Button(button, item.content, GUI.skin.FindStyle(useStyle) ?? GUI.skin.button))
            {
                foreach (SendMessageObject message in item.messages)
                {
                    message.Send();
                }
            }
            if (vertical)
            {
                button.y += button.height + spacing;
            }
            else
            {
                button.x += button.width + spacing;
            }
        }
    }
}
