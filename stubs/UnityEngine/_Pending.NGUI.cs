// Temporary, from the NGUI helper: the engine members that the NGUI stand-in and its scripts need before the engine's own parts have them; deleted at the merge, when the real ones come in.
using System;

namespace UnityEngine
{
    public class Font : Object { }

    // CustomTexManager switches its buttons' colliders.
    public class BoxCollider : Collider
    {
        public bool enabled { get; set; } = true;
    }

    public static class PendingNgui
    {
        extension(Texture t)
        {
            public int width { get { throw new NotImplementedException("Texture.width comes with the rendering part"); } }
            public int height { get { throw new NotImplementedException("Texture.height comes with the rendering part"); } }
        }
    }
}

// ToogleColor has "using UnityEngine.SocialPlatforms;" and calls nothing in it.
namespace UnityEngine.SocialPlatforms
{
    internal static class Placeholder { }
}
