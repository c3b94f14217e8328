// Temporary, until Rendering.cs declares them (delete when merging): the Texture2D pixel members the
// JPEG encoder stand-in reads (width, height, GetPixels32), as extension members since Texture2D
// is declared in Rendering.cs. They have no pixels behind them yet.
namespace UnityEngine
{
    public static class PendingPluginsTexture2D
    {
        extension(Texture2D texture)
        {
            public int width { get { throw new System.NotImplementedException("Texture2D.width is pending in Rendering.cs"); } }
            public int height { get { throw new System.NotImplementedException("Texture2D.height is pending in Rendering.cs"); } }
            public Color32[] GetPixels32() { throw new System.NotImplementedException("Texture2D.GetPixels32 is pending in Rendering.cs"); }
        }
    }
}
