using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// When to disable the target after the animation has played.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// The signs match Direction: -1 after reverse, 1 after forward.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
