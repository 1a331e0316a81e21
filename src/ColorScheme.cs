using UnityEngine;

/// <summary>
/// The colours of one theme. A class, not a struct: ThemeManager maps each scheme object back to its
/// theme key, so a scheme is known by its identity.
/// </summary>
public class ColorScheme
{
    public Color TerrainFirstColor;
    public Color TerrainSecondColor;
    public Color TerrainThirdColor;
    public Color TerrainFourthColor;
    public Color TerrainFifthColor;

    public Color SkyPrimaryColor;
    public Color SkySecondaryColor;

    public Color FarMountainPrimaryColor;
    public Color FarMountainSecondaryColor;

    public Color NearMountainPrimaryColor;
    public Color NearMountainSecondaryColor;

    public Color NearMountainFillPrimaryColor;
    public Color NearMountainFillSecondaryColor;
}
