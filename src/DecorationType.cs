/// <summary>
/// The kinds of vegetation a platform is decorated with.
/// </summary>
public enum DecorationType
{
    Bush,
    Grass1,
    Grass2
}
