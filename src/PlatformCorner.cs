/// <summary>
/// The corners of a platform, as seen before the platform is rotated.
/// </summary>
public enum PlatformCorner
{
    UpperLeft,
    UpperRight,
    LowerLeft,
    LowerRight
}
