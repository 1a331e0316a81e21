/*
 * Collects the background mountain transforms and spawns a bunny on every even-indexed mountain.
 * When a bunny finishes a mountain, it is handed the next one in a loop. It also tints all spawned
 * bunnies when the color scheme changes.
 */
using System.Collections.Generic;
using UnityEngine;
public class BackgroundMountainsManager : MonoBehaviour
{
    #region Public Members
    public static BackgroundMountainsManager instance;
    [Header("References")]
    public GameObject[] backgroundMountains;
    public Transform[] jumpTargetTransforms;
    [Header("Prefabs")]
    public GameObject backgroundBunnyPrefab;
    #endregion
    #region Private Members
    private int numBackgroundMountains;
    private Transform[] backgroundMountainTransforms;
    private List<SpriteRenderer> backgroundBunnySpriteRenderers;
    #endregion
    #region Unity Methods
    private void Awake()
    {
        instance = this;
        numBackgroundMountains = backgroundMountains.Length;
        backgroundMountainTransforms = new Transform[numBackgroundMountains];
        backgroundBunnySpriteRenderers = new List<SpriteRenderer>();
        for (int i = 0; i < numBackgroundMountains; i++)
        {
            backgroundMountainTransforms[i] = backgroundMountains[i].GetComponent<Transform>();
            // Only even indices get a bunny, so five mountains yield bunnies on 0, 2 and 4; all
            // bunnies share the one jumpTargetTransforms array.
            if (i % 2 == 0)
            {
                //Create bunny
                GameObject bunnyGameObject = Instantiate<GameObject>(backgroundBunnyPrefab);
                BackgroundBunny backgroundBunny = bunnyGameObject.GetComponent<BackgroundBunny>();
                backgroundBunny.Initialize(i, backgroundMountainTransforms[i], jumpTargetTransforms);
                // Must follow Initialize, which supplies the jump targets this picks from.
                backgroundBunny.RandomizePosition();
                backgroundBunnySpriteRenderers.Add(bunnyGameObject.GetComponent<SpriteRenderer>());
            }
        }
    }
    #endregion
    #region Public Methods
    public Transform GetNextMountainTransform(int mountainIndex, out int newMountainIndex)
    {
        newMountainIndex = mountainIndex;
        newMountainIndex += 1;
        // Wraps around: with five mountains, index 4 returns mountain 0.
        if (newMountainIndex >= numBackgroundMountains)
            newMountainIndex = 0;
        return backgroundMountainTransforms[newMountainIndex];
    }
    public void OnColorSchemeUpdated(ColorScheme newColorScheme)
    {
        // Currently Color Scheme doesn't have a designated bunny color
        foreach (SpriteRenderer spriteRenderer in backgroundBunnySpriteRenderers)
        {
            // Bunnies take the midpoint of the two far-mountain colors.
            spriteRenderer.color = Color.Lerp(newColorScheme.FarMountainPrimaryColor, newColorScheme.FarMountainSecondaryColor, 0.5f);
        }
    }
    #endregion
}
