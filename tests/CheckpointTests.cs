/*
 * Starts a round from the main menu, hops onto the second mountain and then along it to its peak.
 * On the way it checks that the saved checkpoint goes from 2 to 3 as first the sign's flag and
 * then the peak's flag pole appear. A restart then shows that the checkpoint was kept, and that
 * the next round's mountain begins with both flags up while the checkpoint stays at 3.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CheckpointTests
    {
        [Fact]
        public void AMountainsStartAndPeakRaiseItsFlagsAndTheCheckpointOnlyRises()
        {
            using (Play play = Play.AtMenu())
            {
                play.Do("click PlayButton", "run 2");
                play.Do(Hops.HoldOntoNextMountain(), "run 2.5");
                Mountain mountain = WorldManager.Instance.CurrentMountainInPlay;
                Assert.Equal(2, PlayerDataManager.Instance.Checkpoint);
                Assert.True(mountain.MountainSign.raisedFlag.activeSelf);
                Assert.False(mountain.FlagPole.gameObject.activeSelf);

                // At most 30 hops, stopping once the bunny is no more than one unit left of the
                // peak platform, so missed landings cannot loop forever.
                for (int hop = 0; hop < 30 && PlayerController.instance.Transform.position.x < mountain.PeakPlatform.transform.position.x - 1f; hop++)
                    play.Do(Hops.HoldOnto(Hops.FlatAhead()[0]), "run 2.5");
                Assert.Equal(3, PlayerDataManager.Instance.Checkpoint);
                Assert.True(mountain.FlagPole.gameObject.activeSelf);

                // Saved at once; the next round's mountain shows both flags raised and lowers nothing.
                play.Restart();
                play.Launched();
                Assert.Equal(3, PlayerDataManager.Instance.Checkpoint);
                play.Do("click PlayButton", "run 2");
                play.Do(Hops.HoldOntoNextMountain(), "run 2.5");
                mountain = WorldManager.Instance.CurrentMountainInPlay;
                Assert.Equal(3, PlayerDataManager.Instance.Checkpoint);
                Assert.True(mountain.MountainSign.raisedFlag.activeSelf);
                Assert.True(mountain.FlagPole.gameObject.activeSelf);
            }
        }
    }
}
