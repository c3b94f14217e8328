// Stand-in for the Unity engine's animation, audio and particle components (Unity engine API, not available here).
namespace UnityEngine
{
    public class Animation : Behaviour { }
    public class AudioSource : Behaviour { }
    public class ParticleSystem : Component { }
}
