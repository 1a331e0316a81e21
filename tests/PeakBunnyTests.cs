/*
 * Gives a profile checkpoint 4, two rounds played and 100 carrots, buys the head start, and checks
 * that the round begins on the third mountain with a skin reward. It then hops along that mountain
 * until the peak reward screen shows. Landing there unlocks the Ghost Bunny and clears the
 * mountain's reward, and continuing returns to the in-game screen.
 */
using Xunit;
using BunnyId = BunniesManager.BunnyId;

namespace Tests
{
    public class PeakBunnyTests
    {
        [Fact]
        public void TheBunnyWaitingAtAPeakIsUnlockedByLandingThere()
        {
            using (Play play = Play.AtMenu())
            {
                // The head start springs the bunny to mountain 3, whose peak the ghost bunny waits on.
                PlayerDataManager.Instance.Checkpoint = 4;
                PlayerDataManager.Instance.RoundsPlayed = 2;
                PlayerDataManager.Instance.Carrots = 100;
                play.Restart();
                play.Launched();
                play.Do("click HeadstartBoostButton", "click BuyHeadstartButton", "run 1", "click PlayButton", "run 3");
                Mountain mountain = WorldManager.Instance.CurrentMountainInPlay;
                Assert.Equal(2, mountain.MountainIndex);
                Assert.NotNull(mountain.SkinReward);
                // Not yet owned before the peak is reached.
                Assert.False(PlayerDataManager.Instance.GetBunnyOwnership(BunnyId.GHOSTBUNNY));

                // Up to 30 hops, stopping as soon as the peak reward screen appears.
                for (int hop = 0; hop < 30 && !UIManager.Instance.peakRewardUI.gameObject.activeSelf; hop++)
                    play.Do(Hops.HoldOnto(Hops.FlatAhead()[0]), "run 2.5");
                Assert.True(PlayerDataManager.Instance.GetBunnyOwnership(BunnyId.GHOSTBUNNY));
                Assert.Equal("Ghost Bunny", UIManager.Instance.peakRewardUI.bunnyNameText.text);
                Assert.Null(mountain.SkinReward);

                play.Do("click PeakRewardContinueButton", "run 1");
                Assert.True(UIManager.Instance.inGameUI.gameObject.activeSelf);
                Assert.False(UIManager.Instance.peakRewardUI.gameObject.activeSelf);
            }
        }
    }
}
