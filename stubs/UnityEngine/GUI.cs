// Stand-in for the Unity engine's immediate-mode GUI (Unity engine API, not available here).
namespace UnityEngine
{
    public class GUIText : Behaviour { }
    public class GUITexture : Behaviour { }
}
