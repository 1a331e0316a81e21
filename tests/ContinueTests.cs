/*
 * Drowning exercises the continue popup across rounds. Buying a continue with carrots puts the
 * bunny back on the mountain's last platform, and each later death in the round doubles the price
 * from 100. The ad revives for free and is then withdrawn until the next round. Cancelling or
 * letting the timer run out leads to game over, and a death before the second mountain is reached
 * skips the popup altogether.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ContinueTests
    {
        [Fact]
        public void CarrotsOrTheAdBuyAContinueOnTheLastPlatformAtADoublingPrice()
        {
            using (Play play = Play.AtMenu())
            {
                play.Do("click PlayButton", "run 2");
                play.DrownPastTheFirstMountain();
                PlayerController player = PlayerController.instance;
                InGameUIController inGame = UIManager.Instance.inGameUI;
                Assert.True(player.Lost);
                Assert.True(inGame.continuePopup.gameObject.activeInHierarchy);
                Assert.Equal("100", inGame.continuePriceText.text);
                Assert.Equal("4", inGame.continueTimer.text);

                // With 150 carrots the price of 100 leaves 50, so the purchase goes through and
                // the bunny is placed on the ending platform recorded here, checked to one decimal
                // place.
                PlayerDataManager.Instance.Carrots = 150;
                Vector3 lastPlatform = WorldManager.Instance.CurrentMountainInPlay.EndingPlatform.transform.position;
                play.Do("click BuyContinueButton", "run 2");
                Assert.Equal(50, PlayerDataManager.Instance.Carrots);
                Assert.False(player.Lost);
                Assert.True(player.isControllable);
                Assert.False(inGame.continuePopup.gameObject.activeInHierarchy);
                Assert.Equal(lastPlatform.x, player.Transform.position.x, 1);
                Assert.Equal(lastPlatform.y + 0.971f, player.Transform.position.y, 1);

                // The second death doubles the price; too few carrots buy nothing, the ad revives for free.
                play.Do(Hops.HoldIntoWaterfall(), "run 2.5");
                Assert.Equal("200", inGame.continuePriceText.text);
                // Only 50 carrots against a price of 200, so the click changes nothing and the
                // bunny stays lost.
                play.Do("click BuyContinueButton", "run 1");
                Assert.Equal(50, PlayerDataManager.Instance.Carrots);
                Assert.True(player.Lost);
                Assert.True(inGame.continuePopup.gameObject.activeInHierarchy);
                // Once the ad is over its cover lies over the button while the popup goes.
                string log = play.Do("click WatchVideoButton", "click WatchVideoButton", "run 4");
                Assert.Contains("ads: placeholder ad 'rewardedVideo' shown", log);
                Assert.Contains("no button 'WatchVideoButton'", log);
                Assert.False(player.Lost);
                // Two revives so far: the carrot purchase and the ad.
                Assert.Equal(2, player.timesRevived);
                Assert.True(GameManager.Instance.watchedAdToContinue);

                // After the ad the popup offers carrots only, for the rest of the round.
                play.Do(Hops.HoldIntoWaterfall(), "run 2.5");
                // Third death of the round: 100 doubled twice gives 400.
                Assert.Equal("400", inGame.continuePriceText.text);
                Assert.False(inGame.videoAdButton.gameObject.activeSelf);

                // Game over shows the carrots the round collected, whatever the continues cost.
                play.Do("click CancelContinueButton");
                play.ToGameOver();
                Assert.Equal(GameManager.Instance.carrotsCollected.ToString(), UIManager.Instance.gameOverUI.carrotsText.text);
                Assert.Contains("Carrots Collected=" + GameManager.Instance.carrotsCollected + ",", play.Output);
                play.Do("click RetryButton", "run 2");
                play.DrownPastTheFirstMountain();
                // Retry starts a new round, so the ad is offered again.
                Assert.True(inGame.videoAdButton.gameObject.activeSelf);
            }
        }

        [Fact]
        public void CancelOrTheTimerEndsTheRoundAndOnTheFirstMountainItEndsAtOnce()
        {
            using (Play play = Play.AtMenu())
            {
                play.Do("click PlayButton", "run 2");
                // Falling in before reaching the second mountain ends the round with no popup and
                // hides the in-game UI.
                play.Do(Hops.HoldIntoWaterfall(), "run 2.5");
                Assert.True(PlayerController.instance.Lost);
                Assert.False(UIManager.Instance.inGameUI.continuePopup.gameObject.activeInHierarchy);
                Assert.False(UIManager.Instance.inGameUI.gameObject.activeSelf);

                play.ToGameOver();
                play.Do("click RetryButton", "run 2");
                play.DrownPastTheFirstMountain();
                Assert.True(UIManager.Instance.inGameUI.continuePopup.gameObject.activeInHierarchy);
                // Waiting 6.5 seconds lets the countdown, shown earlier as 4, run out and end the
                // round.
                play.Do("run 6.5");
                Assert.False(UIManager.Instance.inGameUI.gameObject.activeSelf);

                play.ToGameOver();
                play.Do("click RetryButton", "run 2");
                play.DrownPastTheFirstMountain();
                play.Do("click CancelContinueButton", "run 0.5");
                Assert.False(UIManager.Instance.inGameUI.gameObject.activeSelf);
                // Whether bingo or game over shows next depends on bingo progress, so either one
                // counts.
                Assert.True(UIManager.Instance.gameOverUI.gameObject.activeSelf || UIManager.Instance.bingoUI.gameObject.activeSelf);
            }
        }
    }
}
