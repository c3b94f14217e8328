// Stands in for NGUI's UITexture: a widget drawing one texture.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Texture m_texture;

    public Texture mainTexture { get { return m_texture; } set { m_texture = value; } }
}
