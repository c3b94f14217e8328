// Stand-in for the Unity engine's physics (Unity engine API, not available here).
namespace UnityEngine
{
    public class Collider : Component { }
}
