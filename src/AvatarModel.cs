/// <summary>
/// Lists the avatar models; None comes first, so it is the default value 0.
/// </summary>
public enum AvatarModel
{
    None,
    Bert,
    Bertha,
    Elsa,
    Eric,
    Maxime,
    Sonia,
    Rhino,
    Kevin,
    Salamandre,
}
