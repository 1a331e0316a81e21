/*
 * Trailer-scene helpers that change presentation on demand: swapping the bunny, switching the
 * color theme, and showing or hiding the in-game and main-menu UI. ToggleTheme picks a new color
 * scheme and lets the world and terrain managers reconfigure. It then repaints the sprites and
 * mesh vertex colors of every existing mountain, and the starting platform meshes, so scenery that
 * is already built matches the new theme.
 */
using UnityEngine;
using System.Collections.Generic;
public class TrailerSceneManager : MonoBehaviour
{
    public static TrailerSceneManager instance;

    void Awake()
    {
        // The last instance to wake is the one stored; other scripts reach this manager through
        // the static field.
        instance = this;
    }

    public void ToggleBunny()
    {
        BunniesManager.Instance.ToggleBunny();
    }

    public void ToggleTheme()
    {
        // The returned scheme drives every repaint below: bushes, both grasses and the big carrot
        // base get the second terrain color, and dirt patches get the fourth.
        ColorScheme newColorScheme = ThemeManager.Instance.ChooseNewColorScheme(false, false);
        WorldManager.Instance.ConfigureColors();
        TerrainIllustrator.Instance.ConfigureColors();
        List<Mountain> mountains = WorldManager.Instance.Mountains;
        foreach(Mountain mountain in mountains)
        {
            foreach(GameObject bush in mountain.Bushes)
                bush.GetComponent<SpriteRenderer>().color = newColorScheme.TerrainSecondColor;
            foreach(GameObject grass1 in mountain.Grass1s)
                grass1.GetComponent<SpriteRenderer>().color = newColorScheme.TerrainSecondColor;
            foreach(GameObject grass2 in mountain.Grass2s)
                grass2.GetComponent<SpriteRenderer>().color = newColorScheme.TerrainSecondColor;
            foreach (GameObject bigPatch in mountain.BigDirtPatches)
                bigPatch.GetComponent<SpriteRenderer>().color = newColorScheme.TerrainFourthColor;
            foreach (GameObject smallPatch in mountain.SmallDirtPatches)
                smallPatch.GetComponent<SpriteRenderer>().color = newColorScheme.TerrainFourthColor;
            // Not every mountain has a big carrot, hence the null check; its child named Base is
            // found by name on each call.
            if(mountain.BigCarrot != null)
                mountain.BigCarrot.transform.Find("Base").GetComponent<SpriteRenderer>().color = newColorScheme.TerrainSecondColor;
        }
        // The order matters: Meshes[i] gets colors[i], so each drawn mountain and the starting
        // platform have five meshes, ordered first to fifth terrain color; a mountain still being
        // drawn has fewer.
        List<Color> colors = new List<Color>();
        colors.Add(newColorScheme.TerrainFirstColor);
        colors.Add(newColorScheme.TerrainSecondColor);
        colors.Add(newColorScheme.TerrainThirdColor);
        colors.Add(newColorScheme.TerrainFourthColor);
        colors.Add(newColorScheme.TerrainFifthColor);
        foreach (Mountain mountain in mountains)
        {
            // Stops at whichever list runs out first, so a mountain with three meshes gets only
            // the first three colors.
            for (int i = 0; i < colors.Count && i < mountain.Meshes.Count; i++)
            {
                // Mesh.colors returns a copy of the array, so the edited array must be assigned
                // back after the loop; a mesh without vertex colors gives an empty array and stays
                // unchanged.
                Color[] meshColors = mountain.Meshes[i].colors;
                for (int j = 0; j < meshColors.Length; j++)
                {
                    meshColors[j] = colors[i];
                }
                mountain.Meshes[i].colors = meshColors;
            }
        }
        // Uses the same index-to-color mapping as the mountains, so it also needs at least five
        // meshes; a world that starts on a hill has none.
        List<Mesh> startingPlatformMeshes = TerrainIllustrator.Instance.StartingPlatformMeshes;
        // The whole loop is skipped when the platform mesh list is null.
        for (int i = 0; startingPlatformMeshes != null && i < colors.Count; i++)
        {
            Color[] meshColors = startingPlatformMeshes[i].colors;
            for (int j = 0; j < meshColors.Length; j++)
            {
                meshColors[j] = colors[i];
            }
            startingPlatformMeshes[i].colors = meshColors;
        }
    }

    public void ToggleInGameUI()
    {
        // The panel counts as shown when its own GameObject is active.
        if(UIManager.Instance.inGameUI.gameObject.activeSelf)
            UIManager.Instance.inGameUI.Hide();
        else
            UIManager.Instance.inGameUI.Show();
    }

    public void ToggleMainMenuUI()
    {
        if (UIManager.Instance.mainMenuUI.gameObject.activeSelf)
            UIManager.Instance.mainMenuUI.Hide();
        else
            UIManager.Instance.mainMenuUI.Show();
    }
}
