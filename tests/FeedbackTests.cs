/*
 * Sets a profile to checkpoint 2 and three rounds played, then after a relaunch checks that the
 * main menu offers the feedback button, that clicking it opens a mail link and adds 50 carrots,
 * and that the button stays hidden after a further relaunch.
 */
using Xunit;

namespace Tests
{
    public class FeedbackTests
    {
        [Fact]
        public void TheFeedbackRewardGivesFiftyCarrotsOnce()
        {
            using (Play play = Play.AtMenu())
            {
                Assert.False(UIManager.Instance.mainMenuUI.feedbackButton.activeSelf);
                PlayerDataManager.Instance.Checkpoint = 2;
                PlayerDataManager.Instance.RoundsPlayed = 3;
                play.Restart();
                play.Launched();
                int carrots = PlayerDataManager.Instance.Carrots;
                Assert.True(UIManager.Instance.mainMenuUI.feedbackButton.activeSelf);

                Assert.Contains("open url: mailto:feedback@studio.example", play.Do("click FeedbackRewardButton"));
                Assert.Equal(carrots + 50, PlayerDataManager.Instance.Carrots);
                Assert.False(UIManager.Instance.mainMenuUI.feedbackButton.activeSelf);

                // A second relaunch shows that both the claim and the carrots were saved.
                play.Restart();
                play.Launched();
                Assert.False(UIManager.Instance.mainMenuUI.feedbackButton.activeSelf);
                Assert.Equal(carrots + 50, PlayerDataManager.Instance.Carrots);
            }
        }
    }
}
