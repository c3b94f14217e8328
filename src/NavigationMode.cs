/// <summary>
/// Lists the two navigation modes; FirstPerson is 0, the default value.
/// </summary>
public enum NavigationMode
{
    FirstPerson,
    ThirdPerson
}
