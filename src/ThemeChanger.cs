/*
 * Left or right arrow presses, or a call to ToggleTheme, pick a new colour scheme and recolour the
 * existing world in place. WorldManager and TerrainIllustrator update their own colours. Then each
 * mountain's decoration sprites and terrain mesh vertex colours, and the starting platform meshes,
 * are set from the scheme.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThemeChanger : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            ToggleTheme();
        }
    }

    public void ToggleTheme()
    {
        ColorScheme newColorScheme = ThemeManager.Instance.ChooseNewColorScheme(false, false);

        WorldManager.Instance.ConfigureColors();
        TerrainIllustrator.Instance.ConfigureColors();

        List<Mountain> mountainList = WorldManager.Instance.Mountains;
        // Bushes, grass and carrot bases take the second terrain colour, and dirt patches take the
        // fourth.
        foreach (Mountain mountain in mountainList)
        {
            foreach (GameObject bush in mountain.Bushes)
            {
                bush.GetComponent<SpriteRenderer>().color = newColorScheme.TerrainSecondColor;
            }
            foreach (GameObject tuft in mountain.Grass1s)
            {
                tuft.GetComponent<SpriteRenderer>().color = newColorScheme.TerrainSecondColor;
            }
            foreach (GameObject tuft in mountain.Grass2s)
            {
                tuft.GetComponent<SpriteRenderer>().color = newColorScheme.TerrainSecondColor;
            }
            foreach (GameObject bigPatch in mountain.BigDirtPatches)
            {
                bigPatch.GetComponent<SpriteRenderer>().color = newColorScheme.TerrainFourthColor;
            }
            foreach (GameObject smallPatch in mountain.SmallDirtPatches)
            {
                smallPatch.GetComponent<SpriteRenderer>().color = newColorScheme.TerrainFourthColor;
            }
            // change the color of the carrot base
            if (mountain.BigCarrot != null)
            {
                mountain.BigCarrot.transform.Find("Base").GetComponent<SpriteRenderer>().color = newColorScheme.TerrainSecondColor;
            }
        }

        List<Color> colorOrder = new List<Color>();
        colorOrder.Add(newColorScheme.TerrainFirstColor);
        colorOrder.Add(newColorScheme.TerrainSecondColor);
        colorOrder.Add(newColorScheme.TerrainThirdColor);
        colorOrder.Add(newColorScheme.TerrainFourthColor);
        colorOrder.Add(newColorScheme.TerrainFifthColor);

        // Mesh i of each mountain takes colour i in order, up to five; a mountain with three
        // meshes gets only the first three colours.
        foreach (Mountain mountain in mountainList)
        {
            for (int i = 0; i < colorOrder.Count && i < mountain.Meshes.Count; i++)
            {
                // Mesh.colors returns a copy, so the array is filled and then assigned back for
                // the change to reach the mesh.
                Color[] colors = mountain.Meshes[i].colors;
                for (int j = 0; j < colors.Length; j++)
                {
                    colors[j] = colorOrder[i];
                }
                mountain.Meshes[i].colors = colors;
            }
        }

        // The starting platform keeps its own meshes and needs the same five-layer recolour; a world
        // that starts on a hill has none.
        List<Mesh> startingPlatformMeshes = TerrainIllustrator.Instance.StartingPlatformMeshes;
        // The same five colours are applied to the platform meshes by index whenever the platform
        // list exists.
        for (int i = 0; startingPlatformMeshes != null && i < colorOrder.Count; i++)
        {
            Color[] colors = startingPlatformMeshes[i].colors;
            for (int j = 0; j < colors.Length; j++)
            {
                colors[j] = colorOrder[i];
            }
            startingPlatformMeshes[i].colors = colors;
        }
    }
}
