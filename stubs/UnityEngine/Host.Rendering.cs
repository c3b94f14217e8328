// The host's part for the Unity engine stand-in's rendering: the device's webcams.
namespace UnityEngine
{
    public static partial class Host
    {
        static partial void ResetRendering()
        {
            WebCamTexture.s_devices.Clear();
            RenderTexture.active = null;
        }

        // A webcam the device has, with the size of its frames and, if given, the frame it shows.
        public static void AddWebCam(string name, bool frontFacing, int width, int height, Color32[] frame = null)
        {
            WebCamTexture.s_devices.Add(new WebCamTexture.Device { info = new WebCamDevice { m_name = name, m_frontFacing = frontFacing }, width = width, height = height, frame = frame });
        }
    }
}
