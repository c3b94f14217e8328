// Stand-in for the JPEG encoder plug-in (not available here): encodes a texture's pixels to JPEG
// through StbImageWriteSharp.
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class JPGEncoder
{
    byte[] m_bytes;

    // Unity's pixels start at the bottom row; a JPEG starts at the top one.
    public JPGEncoder(Texture2D texture, float quality)
    {
        int width = texture.width, height = texture.height;
        Color32[] pixels = texture.GetPixels32();
        var rgb = new byte[width * height * 3];
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
            {
                Color32 c = pixels[(height - 1 - y) * width + x];
                int i = (y * width + x) * 3;
                rgb[i] = c.r; rgb[i + 1] = c.g; rgb[i + 2] = c.b;
            }
        using (var stream = new MemoryStream())
        {
            new ImageWriter().WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, stream, Mathf.Clamp(Mathf.RoundToInt(quality), 1, 100));
            m_bytes = stream.ToArray();
        }
    }

    public bool isDone { get { return m_bytes != null; } }
    public byte[] GetBytes() { return m_bytes; }
}
