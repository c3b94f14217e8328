namespace AnimationOrTween
{
    /// <summary>
    /// Animation playback direction.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// The signs match DisableCondition; Toggle is 0 and is the default.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
