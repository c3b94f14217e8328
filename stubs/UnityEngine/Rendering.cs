// Stand-in for the Unity engine's rendering objects (Unity engine API, not available here).
namespace UnityEngine
{
    public class Renderer : Component { }
    public class Camera : Behaviour { }
    public class Texture : Object { }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        public bool LoadImage(byte[] data) { return false; }
    }
}
