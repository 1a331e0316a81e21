/*
 * Counts the "sound: <name>" lines in the run log. The checks are that music follows the screen,
 * effects follow hops and the waterfall's sound source moves with the waterfall. Muting effects
 * must silence them, including in the scene that Home reloads.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SoundTests
    {
        /// <summary>
        /// The trailing newline makes each match a whole line, so a name never matches a longer
        /// name that starts with it.
        /// </summary>
        static int Count(string log, string sound) { return Regex.Matches(log, "sound: " + sound + "\n").Count; }

        [Fact]
        public void MusicFollowsTheScreenAndEffectsTheEventsUnlessMuted()
        {
            using (Play play = Play.AtMenu())
            {
                MusicManager music = MusicManager.Instance;
                Assert.True(music.menuMusic.isPlaying && !music.gameMusic.isPlaying);
                string log = play.Do("click PlayButton", "run 2");
                Assert.True(music.gameMusic.isPlaying && music.ambience.isPlaying && !music.menuMusic.isPlaying);
                Assert.Equal(1, Count(log, "Uiclick"));

                log += play.Do(Hops.HoldOntoNextMountain(), "run 2.5");
                for (int hop = 0; hop < 4; hop++) log += play.Do(Hops.HoldOnto(Hops.FlatAhead()[0]), "run 2.5");
                // Counted over the log from pressing Play onward: five hops give five Squash
                // lines, six Jump lines and at least six Land lines.
                Assert.Equal(5, Count(log, "Squash"));
                Assert.Equal(6, Count(log, "Jump"));
                Assert.True(Count(log, "Land") >= 6);
                // The bunny's own voice joins every third jump.
                Assert.Equal(2, Count(log, "FatBunnyVoice"));

                // The waterfall's sound moved with the waterfall, between the two newest mountains.
                Transform waterfall = WorldManager.Instance.Waterfall.transform;
                Vector3 sound = WaterfallSFXController.instance.transform.position;
                Assert.Equal(waterfall.position.x, sound.x, 3);
                // The sound source sits on the waterfall's x and 2.4 units above its y, to 3
                // decimal places.
                Assert.Equal(waterfall.position.y + 2.4f, sound.y, 3);

                // Called directly rather than through settings; the next hop then logs no sound at
                // all.
                SfxManager.Instance.MuteSfx();
                log = play.Do(Hops.HoldOnto(Hops.FlatAhead()[0]), "run 2.5");
                Assert.DoesNotContain("sound:", log);

                // The mute holds for the bunnies and the waterfall of the scene Home loads again.
                Hops.HopToEndOfMountain(play);
                play.Do(Hops.HoldIntoWaterfall(), "run 2.5", "click CancelContinueButton");
                play.ToGameOver();
                log = play.Do("click HomeButton", "run 1", "click PlayButton", "run 2");
                log += play.Do(Hops.HoldOntoNextMountain(), "run 2.5");
                for (int hop = 0; hop < 3; hop++) log += play.Do(Hops.HoldOnto(Hops.FlatAhead()[0]), "run 2.5");
                // The sum of Jump, voice and Waterfall lines over the new scene's hops must be 0.
                Assert.Equal(0, Count(log, "Jump") + Count(log, "FatBunnyVoice") + Count(log, "Waterfall"));
            }
        }
    }
}
