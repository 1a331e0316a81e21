/*
 * Plays rounds with the Play driver and checks how the world and score react to hops. Music
 * switches when play starts, and landing on the first normal mountain scores 1 and shows "x 2".
 * Passing a peak generates the next mountain, which reuses the oldest one's platforms, and a hop
 * that falls short onto a slope bounces the bunny back without scoring. Assertions read the shared
 * singletons PlayerController.instance, WorldManager.Instance and UIManager.Instance, so each
 * check sees the live state of the one Play it runs in.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RoundTests
    {
        /// <summary>
        /// Reads a track's isPlaying flag so that the music assertions stay short.
        /// </summary>
        static bool Playing(GameAudio track) { return track.isPlaying; }

        [Fact]
        public void HopsScoreByTheMountainAndTheWorldMovesAlong()
        {
            using (Play play = Play.AtMenu())
            {
                MusicManager music = MusicManager.Instance;
                Assert.True(Playing(music.menuMusic));
                play.Do("click PlayButton", "run 2");
                Assert.False(Playing(music.menuMusic));
                Assert.True(Playing(music.gameMusic) && Playing(music.ambience));

                PlayerController player = PlayerController.instance;
                play.Do(Hops.HoldOntoNextMountain(), "run 2.5");
                Mountain first = WorldManager.Instance.CurrentMountainInPlay;
                // The hop that crossed onto the mountain with MountainIndex 1 has already scored
                // 1.
                Assert.Equal(1, first.MountainIndex);
                Assert.Equal(1, player.Score);
                Assert.Equal("x 2", UIManager.Instance.inGameUI.multiplierText.text);

                // Past this mountain's peak the next one is generated and the hill behind is recycled.
                for (int hop = 0; hop < 30 && player.Transform.position.x <= Mountain.GetCornerOfPlatform(first.PeakPlatform, PlatformCorner.UpperRight).x; hop++)
                    play.Do(Hops.HoldOnto(Hops.FlatAhead()[0]), "run 2.5");
                List<Mountain> mountains = WorldManager.Instance.Mountains;
                Assert.Equal(3, mountains.Count);
                // Every platform in the oldest mountain's list, at index 0, also belongs to the
                // newest mountain at index 2.
                Assert.All(mountains[0].Platforms, platform => Assert.Contains(platform, mountains[2].Platforms));
                // The camera leads the bunny on x by 3 to 5 units.
                Assert.InRange(Camera.main.transform.position.x - player.Transform.position.x, 3f, 5f);

                // Downhill too, the first normal mountain scores a flat 1 a hop, however long.
                int score = player.Score, hops = player.NumHops;
                play.Do(Hops.HoldOnto(Hops.FlatAhead()[0]), "run 2.5");
                Assert.Equal(score + 1, player.Score);
                play.Do(Hops.HoldOnto(Hops.FlatAhead()[1]), "run 2.5");
                Assert.Equal(score + 2, player.Score);
                // Both hops count toward NumHops, and neither counts as a super hop, including the
                // longer one to the second flat platform ahead.
                Assert.Equal(hops + 2, player.NumHops);
                Assert.Equal(0, player.NumSuperHops);
                Assert.Equal(player.Score.ToString(), UIManager.Instance.inGameUI.scoreText.text);

                // A landing off the newest mountain keeps that mountain in play.
                WorldManager world = WorldManager.Instance;
                // Points the current index at the last mountain and then reports a landing on the
                // first mountain's starting platform. The world must keep mountains[2] current
                // rather than moving back.
                world.ArrayIndexOfCurrentMountainInPlay = mountains.Count - 1;
                world.OnBunnyLandedOnPlatform(first.StartingPlatform);
                Assert.Same(mountains[2], world.CurrentMountainInPlay);
            }
        }

        [Fact]
        public void ASlopeBouncesTheBunnyBack()
        {
            using (Play play = Play.AtMenu())
            {
                play.Do("click PlayButton", "run 2");
                play.Do(Hops.HoldOntoNextMountain(), "run 2.5");
                PlayerController player = PlayerController.instance;
                Mountain mountain = WorldManager.Instance.CurrentMountainInPlay;
                // Starts from Platforms[3] so that the next platform ahead, Platforms[4], is the
                // slope.
                play.Do(Hops.HoldOnto(mountain.Platforms[3]), "run 2.5");
                int score = player.Score;

                // Too short for the next platform: onto the slope before it, two thirds of the way up.
                GameObject slope = mountain.Platforms[4];
                Vector3 bottom = Mountain.GetCornerOfPlatform(slope, PlatformCorner.UpperLeft);
                Vector3 onSlope = Vector3.Lerp(bottom, Mountain.GetCornerOfPlatform(slope, PlatformCorner.UpperRight), 0.66f);
                // HoldFor aims 0.721 above the chosen point on the slope. The log of that hold and
                // the 3-second run is searched for the bounce sound.
                string log = play.Do(Hops.HoldFor(new Vector2(onSlope.x, onSlope.y + 0.721f)), "run 3");
                Assert.Contains("sound: Bounceback", log);
                Assert.True(player.IsGrounded);
                // Bounced back means the bunny ends grounded, left of the slope's upper-left
                // corner, with the score unchanged.
                Assert.True(player.Transform.position.x < bottom.x);
                Assert.Equal(score, player.Score);
            }
        }
    }
}
