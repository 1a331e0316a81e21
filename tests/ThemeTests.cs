/*
 * Checks that the selected bunny drives the colour scheme throughout the scene. Arrow keys step
 * through the bunnies, and the new scheme reaches the mountain meshes' vertex colours, the big
 * carrot's base sprite, the bush prefab and the sky material. It also covers a mountain still
 * being drawn and the trailer toggle buttons. Finally it checks that ChooseNewColorScheme returns
 * a scheme for every BunnyId.
 */
using System;
using UnityEngine;
using Xunit;
using BunnyId = BunniesManager.BunnyId;

namespace Tests
{
    public class ThemeTests
    {
        [Fact]
        public void ArrowKeysChangeTheBunnyAndRecolourTheWholeScene()
        {
            using (Play play = Play.AtMenu())
            {
                // Up selects the maniac bunny and leaves only its model active under the player.
                play.Do("key UpArrow");
                Assert.Equal(BunnyId.MANIACBUNNY, PlayerDataManager.Instance.SelectedBunnyId);
                Assert.True(PlayerController.instance.Transform.Find("Maniac Bunny").gameObject.activeSelf);
                Assert.False(PlayerController.instance.Transform.Find("Fat Bunny").gameObject.activeSelf);

                // The maniac bunny's theme is the blue day's.
                play.Do("key LeftArrow");
                ColorScheme scheme = ThemeManager.Instance.ColorScheme;
                Assert.Equal(new Color(98 / 255f, 115 / 255f, 239 / 255f), scheme.TerrainThirdColor);
                Mountain hill = WorldManager.Instance.Mountains[0];
                // Every vertex colour of Meshes[2] and Meshes[4] must equal the scheme's third and
                // fifth terrain colours.
                Assert.All(hill.Meshes[2].colors, c => Assert.Equal(scheme.TerrainThirdColor, c));
                Assert.All(hill.Meshes[4].colors, c => Assert.Equal(scheme.TerrainFifthColor, c));
                Assert.Equal(scheme.TerrainSecondColor, hill.BigCarrot.transform.Find("Base").GetComponent<SpriteRenderer>().color);
                Assert.Equal(scheme.TerrainSecondColor, WorldManager.Instance.bushPrefab.GetComponent<SpriteRenderer>().color);
                Assert.Equal(scheme.SkyPrimaryColor, ThemeManager.Instance.skyMaterial.GetColor("_PrimaryColor"));

                // Down then Right lands on the bone bunny, and the sky takes its colour.
                play.Do("key DownArrow", "key RightArrow");
                Assert.Equal(BunnyId.BONEBUNNY, PlayerDataManager.Instance.SelectedBunnyId);
                Assert.Equal(new Color(213 / 255f, 216 / 255f, 222 / 255f), ThemeManager.Instance.ColorScheme.SkyPrimaryColor);

                // A mountain still being drawn takes the colours when it is drawn.
                play.Do("click PlayButton", "run 2.5");
                play.Do(Hops.HoldOntoNextMountain(), "run 0.4");
                // A mountain with fewer than 5 meshes 0.4 seconds into the hop is one whose
                // drawing is unfinished. The key change then recolours it once the rest of its
                // meshes are drawn.
                Mountain drawing = WorldManager.Instance.Mountains.Find(m => m.Meshes.Count < 5);
                play.Do("key LeftArrow", "run 1");
                Assert.All(drawing.Meshes[2].colors, c => Assert.Equal(ThemeManager.Instance.ColorScheme.TerrainThirdColor, c));
            }
        }

        [Fact]
        public void TheTrailerTogglesTheBunnyTheThemeAndTheScreens()
        {
            using (Play play = Play.AtMenu())
            {
                // TestingUIToggleButton exposes the trailer buttons; the bunny and theme buttons
                // select the maniac bunny and its blue scheme.
                play.Do("click TestingUIToggleButton", "click TrailerBunnyButton", "click TrailerThemeButton");
                Assert.Equal(BunnyId.MANIACBUNNY, PlayerDataManager.Instance.SelectedBunnyId);
                Assert.Equal(new Color(98 / 255f, 115 / 255f, 239 / 255f), ThemeManager.Instance.ColorScheme.TerrainThirdColor);

                // Each click pair flips between the in-game and menu screens, and the second pair
                // flips back.
                play.Do("click TrailerInGameButton", "click TrailerMenuButton", "run 0.5");
                Assert.True(UIManager.Instance.inGameUI.gameObject.activeSelf);
                Assert.False(UIManager.Instance.mainMenuUI.gameObject.activeSelf);
                play.Do("click TrailerInGameButton", "click TrailerMenuButton", "run 0.5");
                Assert.False(UIManager.Instance.inGameUI.gameObject.activeSelf);
                Assert.True(UIManager.Instance.mainMenuUI.gameObject.activeSelf);
            }
        }

        [Fact]
        public void EveryBunnyHasATheme()
        {
            using (var play = new Play())
            {
                play.Launched();
                foreach (BunnyId id in Enum.GetValues(typeof(BunnyId)))
                {
                    BunniesManager.Instance.SelectBunny(id);
                    // Each enum value is selected in turn; a null scheme for any one of them fails
                    // the test.
                    Assert.NotNull(ThemeManager.Instance.ChooseNewColorScheme(true, true));
                }
            }
        }
    }
}
