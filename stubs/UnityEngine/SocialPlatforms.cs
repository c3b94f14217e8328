// Stand-in for the namespace UnityEngine.SocialPlatforms (Unity engine API): one script names it and
// calls nothing in it.
namespace UnityEngine.SocialPlatforms
{
    internal static class Placeholder { }
}
