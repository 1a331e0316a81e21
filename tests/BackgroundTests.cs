/*
 * Checks that the two background bunnies carry the far-mountain tint and, over time, hop and then
 * move on to other mountains.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BackgroundTests
    {
        [Fact]
        public void BackgroundBunniesHopAcrossTheirMountainsTintedWithTheScheme()
        {
            using (var play = new Play())
            {
                play.Launched();
                GameObject[] bunnies = Headless.Player.SceneObjects.Where(go => go.GetComponent<BackgroundBunny>() != null).ToArray();
                Assert.Equal(2, bunnies.Length);
                ColorScheme scheme = ThemeManager.Instance.ColorScheme;
                // Halfway between the scheme's two far-mountain colours; this is the tint each
                // bunny's SpriteRenderer must carry.
                Color tint = Color.Lerp(scheme.FarMountainPrimaryColor, scheme.FarMountainSecondaryColor, 0.5f);
                Assert.All(bunnies, bunny => Assert.Equal(tint, bunny.GetComponent<SpriteRenderer>().color));

                Transform[] mountains = bunnies.Select(b => b.transform.parent).ToArray();
                Vector3[] start = bunnies.Select(b => b.transform.position).ToArray();
                play.Do("run 6");
                // A bunny counts as active if it is squashed below full height or has left its
                // start position.
                Assert.Contains(bunnies, bunny => bunny.transform.localScale.y < 1f || bunny.transform.position != start[System.Array.IndexOf(bunnies, bunny)]);
                // Past the last target of a mountain, a bunny goes on to the next mountain.
                var moved = new bool[bunnies.Length];
                for (int step = 0; step < 10; step++)
                {
                    play.Do("run 10");
                    // The |= keeps a change once seen, so a bunny that later returns to its first
                    // mountain still passes; ten steps of 10 s give each bunny 100 s.
                    for (int i = 0; i < bunnies.Length; i++) moved[i] |= bunnies[i].transform.parent != mountains[i];
                }
                Assert.All(moved, Assert.True);
            }
        }
    }
}
