/// <summary>
/// Lists the icon kinds; None is set to -1, so Success takes the value 0.
/// </summary>
public enum IconType
{
    None = -1,

    Success,
    Error,
    Warning,
    Question
}
