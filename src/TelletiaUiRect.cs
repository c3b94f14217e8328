using UnityEngine;

/// <summary>
/// A rect anchored on the screen: its anchor point is uiAnchor's point of the screen moved by
/// anchorOffset. Without autoAlign the rect starts there; with it, the rect's own point of the same
/// anchor lies there (a lower right rect ends at the lower right corner).
/// </summary>
[System.Serializable]
public class TelletiaUiRect
{
    public TextAnchor uiAnchor = TextAnchor.UpperLeft;
    public Vector2 anchorOffset = Vector2.zero;
    public Vector2 size = new Vector2(100f, 100f);
    public bool autoAlign = true;

    public Rect uiRect
    {
        get
        {
            Vector2 position = getAnchor(uiAnchor, new Vector2(Screen.width, Screen.height)) + anchorOffset;
            if (autoAlign)
            {
                position -= getAnchor(uiAnchor, size);
            }
            return new Rect(position.x, position.y, size.x, size.y);
        }
    }

    /// <summary>
    /// The anchor's point in an area of that size, with y from the top as in GUI coordinates.
    /// </summary>
    public static Vector2 getAnchor(TextAnchor p_anchor, Vector2 p_size)
    {
        Vector2 point = Vector2.zero;
        switch (p_anchor)
        {
            case TextAnchor.UpperCenter: case TextAnchor.MiddleCenter: case TextAnchor.LowerCenter:
                point.x = p_size.x / 2f;
                break;
            case TextAnchor.UpperRight: case TextAnchor.MiddleRight: case TextAnchor.LowerRight:
                point.x = p_size.x;
                break;
        }
        switch (p_anchor)
        {
            case TextAnchor.MiddleLeft: case TextAnchor.MiddleCenter: case TextAnchor.MiddleRight:
                point.y = p_size.y / 2f;
                break;
            case TextAnchor.LowerLeft: case TextAnchor.LowerCenter: case TextAnchor.LowerRight:
                point.y = p_size.y;
                break;
        }
        return point;
    }

    /// <summary>
    /// The largest rect with p_source's aspect that fits in p_area, centred in it.
    /// </summary>
    public static Rect getFitRect(Rect p_source, Rect p_area)
    {
        return scaledRect(p_source, p_area, Mathf.Min(p_area.width / p_source.width, p_area.height / p_source.height));
    }

    public static Rect getFitRect(Texture p_texture, Rect p_area)
    {
        return getFitRect(new Rect(0f, 0f, p_texture.width, p_texture.height), p_area);
    }

    /// <summary>
    /// The smallest rect with p_source's aspect that covers p_area, centred on it.
    /// </summary>
    public static Rect getFillRect(Rect p_source, Rect p_area)
    {
        return scaledRect(p_source, p_area, Mathf.Max(p_area.width / p_source.width, p_area.height / p_source.height));
    }

    static Rect scaledRect(Rect p_source, Rect p_area, float p_scale)
    {
        float width = p_source.width * p_scale;
        float height = p_source.height * p_scale;
        return new Rect(p_area.center.x - width / 2f, p_area.center.y - height / 2f, width, height);
    }
}
