using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// What to do if the animation is disabled.
    /// </summary>

    public enum EnableCondition
    {
        /// <summary>
        /// DoNothing is 0, so it is the value of an unset field.
        /// </summary>
        DoNothing,
        EnableThenPlay,
        IgnoreDisabledState,
    }
}
