/*
 * Claims the gift from the main menu and checks the 100 carrots, the analytics line and a
 * countdown. It then waits out the five minutes and claims again under a German culture. A
 * relaunch under a US culture shows that the stored claim time reads back the same.
 */
using System.Globalization;
using Xunit;

namespace Tests
{
    public class GiftTests
    {
        // The countdown shows minutes and seconds; it starts a second or two below the full wait.
        static void AssertCountdown(int minutes, string timer)
        {
            // For five minutes this accepts 04:55 to 04:59.
            string[] parts = timer.Split(':');
            Assert.Equal(minutes - 1, int.Parse(parts[0]));
            Assert.InRange(int.Parse(parts[1]), 55, 59);
        }

        [Fact]
        public void TheGiftGivesAHundredCarrotsThenWaitsBeforeTheNext()
        {
            using (Play play = Play.AtMenu())
            {
                GiftManager gift = GiftManager.Instance;
                int carrots = PlayerDataManager.Instance.Carrots;
                Assert.True(gift.giftButton.interactable);
                Assert.Contains("analytics: Carrots Earned {Amount=100, Reason=gift}", play.Do("click GiftButton", "run 0.1"));
                Assert.Equal(carrots + 100, PlayerDataManager.Instance.Carrots);
                Assert.False(gift.giftButton.interactable);
                AssertCountdown(5, gift.timerText.text);

                // 301 seconds is just over the five-minute wait.
                play.Do("run 301");
                Assert.True(gift.giftButton.interactable);
                // Claimed in one region and read back in another, the claim time holds.
                CultureInfo culture = CultureInfo.CurrentCulture;
                try
                {
                    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                    play.Do("click GiftButton", "run 0.1");
                    Assert.Equal(carrots + 200, PlayerDataManager.Instance.Carrots);
                    // The second claim's wait is ten minutes.
                    AssertCountdown(10, gift.timerText.text);
                    CultureInfo.CurrentCulture = new CultureInfo("en-US");
                    play.Restart();
                    play.Launched();
                    Assert.False(GiftManager.Instance.giftButton.interactable);
                    // After the relaunch the ten-minute countdown is still running, with 9 whole
                    // minutes left.
                    Assert.StartsWith("09:", GiftManager.Instance.timerText.text);
                }
                finally
                {
                    // Restores the culture so later tests are not affected.
                    CultureInfo.CurrentCulture = culture;
                }
            }
        }
    }
}
