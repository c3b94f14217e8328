// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and WebCamTexture (Unity engine API, not
// available here): pixel buffers with Unity's bottom-left origin, PNG/JPG decode and PNG encode.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Texture2D keeps its pixels as a Color32 array with row 0 at the bottom, wraps coordinates in
    /// GetPixel and SetPixel, and forces alpha to 255 in RGB24. LoadImage and EncodeToPNG flip the
    /// rows to and from the top-down order that StbImageSharp and StbImageWriteSharp use.
    /// RenderTexture allocates its Color buffer on first use, and WebCamTexture reads its devices
    /// and frames from a static list.
    /// </summary>
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class Texture2D : Texture
    {
        [SerializeField] int m_width, m_height;
        [SerializeField] TextureFormat m_format;
        [SerializeField] Color32[] m_pixels;

        Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        /// <summary>
        /// The mipmap flag is ignored and no mip chain is made, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_width = width; m_height = height; m_format = format;
            m_pixels = new Color32[width * height];
        }

        public override int width { get { return m_width; } }
        public override int height { get { return m_height; } }
        public TextureFormat format { get { return m_format; } }

        // Coordinates wrap around (Unity's default Repeat mode).
        int Index(int x, int y)
        {
            x %= m_width; if (x < 0) x += m_width;
            y %= m_height; if (y < 0) y += m_height;
            return y * m_width + x;
        }
        Color32 Store(Color c)
        {
            Color32 p = c;
            if (m_format == TextureFormat.RGB24) p.a = 255;
            return p;
        }

        public Color GetPixel(int x, int y) { return m_pixels.Length == 0 ? Color.clear : (Color)m_pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { if (m_pixels.Length > 0) m_pixels[Index(x, y)] = Store(color); }
        public Color32[] GetPixels32() { return (Color32[])m_pixels.Clone(); }
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != m_pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < colors.Length; i++) m_pixels[i] = Store(colors[i]);
        }

        // u, v in 0..1 over the whole texture, pixel centres at (x + 0.5) / width.
        public Color GetPixelBilinear(float u, float v)
        {
            if (m_pixels.Length == 0) return Color.clear;
            float x = u * m_width - 0.5f, y = v * m_height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.LerpUnclamped(bottom, top, fy);
        }

        /// <summary>
        /// Apply does nothing here, because reads use the pixel array directly; in Unity it uploads
        /// the pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        // Copies the source rect of the active render texture to (destX, destY); y runs up from the bottom.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            // With no active render texture, this stub leaves the texture unchanged, unlike Unity,
            // which reads from the screen.
            if (rt == null) return;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx < m_width && ty < m_height && tx >= 0 && ty >= 0) m_pixels[ty * m_width + tx] = Store(rt.Pixel(sx + x, sy + y));
                }
        }

        // Decodes PNG or JPG data; the texture takes the image's size (PNG as ARGB32, JPG as RGB24).
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            ImageResult image;
            try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (image == null) return false;
            bool png = data.Length > 3 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G';
            m_format = png ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            m_width = image.Width; m_height = image.Height;
            m_pixels = new Color32[m_width * m_height];
            for (int y = 0; y < m_height; y++)
                for (int x = 0; x < m_width; x++)
                {
                    int s = ((m_height - 1 - y) * m_width + x) * 4;
                    m_pixels[y * m_width + x] = Store(new Color32(image.Data[s], image.Data[s + 1], image.Data[s + 2], image.Data[s + 3]));
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            bool rgb = m_format == TextureFormat.RGB24;
            int n = rgb ? 3 : 4;
            byte[] data = new byte[m_width * m_height * n];
            for (int y = 0; y < m_height; y++)
                for (int x = 0; x < m_width; x++)
                {
                    Color32 p = m_pixels[(m_height - 1 - y) * m_width + x];
                    int d = (y * m_width + x) * n;
                    data[d] = p.r; data[d + 1] = p.g; data[d + 2] = p.b;
                    if (!rgb) data[d + 3] = p.a;
                }
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, m_width, m_height, rgb ? StbImageWriteSharp.ColorComponents.RedGreenBlue : StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }

    // A render target: the pixels a camera's Render leaves, which Texture2D.ReadPixels reads while it is active.
    public class RenderTexture : Texture
    {
        [SerializeField] int m_width, m_height, m_depth;
        Color[] m_pixels;
        internal int m_renderCount;

        RenderTexture() : this(1, 1, 0) { }
        public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; m_depth = depth; }

        public static RenderTexture active { get; set; }
        public override int width { get { return m_width; } }
        public override int height { get { return m_height; } }
        public int depth { get { return m_depth; } }
        public int antiAliasing { get; set; } = 1;

        Color[] Pixels { get { return m_pixels ?? (m_pixels = new Color[m_width * m_height]); } }
        internal Color Pixel(int x, int y) { return x < 0 || y < 0 || x >= m_width || y >= m_height ? Color.clear : Pixels[y * m_width + x]; }
        internal void Fill(Color c) { Color[] p = Pixels; for (int i = 0; i < p.Length; i++) p[i] = c; }
    }

    public struct WebCamDevice
    {
        internal string m_name;
        internal bool m_frontFacing;
        public string name { get { return m_name; } }
        public bool isFrontFacing { get { return m_frontFacing; } }
    }

    // A device's feed: the device list, its size and frame come from the host (Host.AddWebCam).
    public class WebCamTexture : Texture
    {
        internal class Device { public WebCamDevice info; public int width, height; public Color32[] frame; }
        internal static readonly List<Device> s_devices = new List<Device>();

        bool m_playing;
        int m_playFrame;

        WebCamTexture() { }
        /// <summary>
        /// The requested width, height and frame rate are ignored, whereas Unity passes them to the
        /// device as requests.
        /// </summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
        }

        public static WebCamDevice[] devices { get { return s_devices.ConvertAll(d => d.info).ToArray(); } }

        public string deviceName { get; set; } = "";
        public bool isPlaying { get { return m_playing; } }
        // A playing device delivers a new frame each frame after the one it was started in.
        public bool didUpdateThisFrame { get { return m_playing && Time.frameCount > m_playFrame; } }

        // The named device, or the first one when no name is set.
        Device Current
        {
            get
            {
                if (string.IsNullOrEmpty(deviceName)) return s_devices.Count > 0 ? s_devices[0] : null;
                return s_devices.Find(d => d.info.name == deviceName);
            }
        }

        public override int width { get { Device d = m_playing ? Current : null; return d != null ? d.width : 16; } }
        public override int height { get { Device d = m_playing ? Current : null; return d != null ? d.height : 16; } }

        public void Play()
        {
            if (m_playing) return;
            if (Current == null) { Debug.LogError("Cannot start the webcam: no device named " + deviceName); return; }
            m_playing = true; m_playFrame = Time.frameCount;
        }
        public void Stop() { m_playing = false; }

        // The device's current frame (what the host gave it, else black), width * height pixels.
        public Color32[] GetPixels32()
        {
            int n = width * height;
            Device d = m_playing ? Current : null;
            var pixels = new Color32[n];
            if (d != null && d.frame != null) Array.Copy(d.frame, pixels, Math.Min(n, d.frame.Length));
            else for (int i = 0; i < n; i++) pixels[i] = new Color32(0, 0, 0, 255);
            return pixels;
        }
    }
}
