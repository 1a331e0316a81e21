/*
 * Calls WorldManager.CalculateScore directly on the mountains built at launch.
 * ArrayIndexOfCurrentMountainInPlay is set by hand before the calls, because the result depends on
 * which mountain counts as current. As a worked case, on the mountain with MountainIndex 1 a hop
 * from Platforms[1] to Platforms[3] scores 2. Going to Platforms[5] instead scores 4 and flags a
 * super hop.
 */
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class ScoringTests
    {
        [Fact]
        public void ScoreIsHopsTimesTheMountainNumberAfterTheFlatOneOfTheFirstNormalMountain()
        {
            using (var play = new Play())
            {
                // Launched without passing the tutorial, so mountains 0 and 1 are the tutorial's.
                play.Launched();
                WorldManager world = WorldManager.Instance;
                List<Mountain> mountains = world.Mountains;
                // An out parameter overwritten by every call; only the assertion straight after a
                // call reads it.
                bool isSuperHop;

                // The tutorial's nub and hill never score.
                world.ArrayIndexOfCurrentMountainInPlay = 0;
                Assert.Equal(0, world.CalculateScore(mountains[0].Platforms[1], mountains[0].Platforms[1], out isSuperHop));
                world.ArrayIndexOfCurrentMountainInPlay = 1;
                Assert.Equal(0, world.CalculateScore(mountains[0].Platforms[1], mountains[1].PeakPlatform, out isSuperHop));

                // The first normal mountain after the hill gives a flat 1, whatever the jump.
                world.ArrayIndexOfCurrentMountainInPlay = 2;
                Assert.Equal(1, world.CalculateScore(mountains[2].Platforms[1], mountains[2].Platforms[7], out isSuperHop));
                Assert.False(isSuperHop);

                // So it stays once the next mountain stands.
                world.GenerateMountain(true);
                Assert.Equal(1, world.CalculateScore(mountains[2].Platforms[1], mountains[2].Platforms[7], out isSuperHop));
                world.ArrayIndexOfCurrentMountainInPlay = 3;
                Mountain second = mountains[3];
                Assert.Equal(1, second.MountainIndex);
                Assert.Equal(2, world.CalculateScore(second.Platforms[1], second.Platforms[3], out isSuperHop));
                Assert.False(isSuperHop);
                Assert.Equal(4, world.CalculateScore(second.Platforms[1], second.Platforms[5], out isSuperHop));
                Assert.True(isSuperHop);

                // From the last platform of the mountain before, across the waterfall, is one hop.
                Mountain first = mountains[2];
                // With index 3 current, the hop from the previous mountain's ending platform
                // scores 2, the second mountain's rate for one hop. Starting four platforms before
                // the end makes it a super hop worth 4.
                Assert.Equal(2, world.CalculateScore(first.EndingPlatform, second.StartingPlatform, out isSuperHop));
                Assert.False(isSuperHop);
                Assert.Equal(4, world.CalculateScore(first.Platforms[first.Platforms.Count - 4], second.StartingPlatform, out isSuperHop));
                Assert.True(isSuperHop);
            }
        }
    }
}
