public enum TelletiaUiRectAnimState
{
    /// <summary>
    /// Closed is 0, so a new value starts closed.
    /// </summary>
    Closed,
    /// <summary>
    /// "play backwards"
    /// </summary>
    Closing,
    Opening,
    Opened
}
