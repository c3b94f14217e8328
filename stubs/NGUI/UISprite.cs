// Stands in for NGUI's UISprite: a widget drawing one named sprite of its atlas.
using UnityEngine;

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    [SerializeField] string m_spriteName = "";

    public string spriteName { get { return m_spriteName; } set { m_spriteName = value; } }

    // The atlas's entry for the sprite's name, or null.
    public UISpriteData GetAtlasSprite() { return atlas == null ? null : atlas.GetSprite(m_spriteName); }
}
