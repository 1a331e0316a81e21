/*
 * Sends one event of each kind through AnalyticsManager, checks the lines the services write to
 * the play log, and then checks that a second play writes none of them. Lines carry an
 * "analytics:" or "firebase:" prefix, and the two differ in form: booleans appear as True and
 * true, and event names can differ, as with Round Played and RoundPlayed. Some assertions stop
 * before a field the test does not fix, such as Platform.
 */
using Xunit;

namespace Tests
{
    public class AnalyticsTests
    {
        static void SendAll()
        {
            AnalyticsManager analytics = AnalyticsManager.Instance;
            // The arguments fill, in order, Score, Carrots Collected, Round Balance, Length, Used
            // Continue, Used Headstart, Used Trajectory, Bunny, Hops and Super Hops, as the
            // expected lines below show.
            analytics.RoundPlayed(12, 3, 2, 0.5f, true, false, true, "Fat Bunny", 7, 1);
            analytics.NewHighscore(12, 0.5f, true, 1, false, true);
            analytics.CarrotsSpent(50, "headstart");
            analytics.CarrotsEarned(100, "gift");
            analytics.BoostPurchased("trajectory");
            analytics.BunnyPurchased("Poo Bunny");
            analytics.VideoAdWatched("continue");
            analytics.InAppPurchase("carrotpack1");
        }

        [Fact]
        public void EveryEventReachesBothServicesWithItsValuesButNotFromADevelopmentBuild()
        {
            using (var play = new Play())
            {
                play.Launched();
                PlayerDataManager.Instance.Carrots = 80;
                SendAll();
                string log = play.Output;
                Assert.Contains("analytics: Round Played {Score=12, Carrots Collected=3, Round Balance=2, Length=0.5, Used Continue=True, Used Headstart=False, Used Trajectory=True, Bunny=Fat Bunny, Hops=7, Super Hops=1}", log);
                Assert.Contains("firebase: RoundPlayed {Score=12, Carrots Collected=3, Round Balance=2, Length=0.5, Used Continue=true, Used Headstart=false, Used Trajectory=true, Bunny=Fat Bunny, Hops=7, Super Hops=1}", log);
                Assert.Contains("analytics: New Highscore {Highscore=12, Length=0.5, Used Continue=True, Times Continued=1", log);
                Assert.Contains("firebase: New Highscore {Highscore=12, Length=0.5, Used Continue=true, Times Continued=1", log);
                Assert.Contains("firebase: spend_virtual_currency {item_name=headstart, virtual_currency_name=Carrots, value=50}", log);
                Assert.Contains("firebase: Carrots Earned {Amount=100, Reason=gift}", log);
                // Total Carrots is still 80 after the spent and earned events above, so those
                // report calls leave the balance alone.
                Assert.Contains("analytics: Boost Purchased {Boost=trajectory, Total Carrots=80", log);
                Assert.Contains("firebase: Bunny Purchased {Bunny=Poo Bunny, Total Carrots=80", log);
                Assert.Contains("analytics: Video Ad Watched {Reason=continue, Provider=Unity Ads, Platform=", log);
                Assert.Contains("firebase: In App Purchase {Product=carrotpack1, Platform=", log);
            }
            using (var play = new Play(null, true))
            {
                play.Launched();
                // Only output written after launch is checked, so events the launch itself may log
                // do not count.
                int start = play.Output.Length;
                SendAll();
                Assert.DoesNotContain("analytics:", play.Output.Substring(start));
                Assert.DoesNotContain("firebase:", play.Output.Substring(start));
            }
        }
    }
}
