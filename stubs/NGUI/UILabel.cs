// Stands in for NGUI's UILabel: a widget showing a text in a font.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string m_text = "";
    [SerializeField] Font m_trueTypeFont;

    public string text { get { return m_text; } set { m_text = value ?? ""; } }
    public Font trueTypeFont { get { return m_trueTypeFont; } set { m_trueTypeFont = value; } }
}
