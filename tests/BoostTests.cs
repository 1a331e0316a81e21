/*
 * Buys each boost from the main menu with set carrot balances and checks the charge, the refusals
 * and the boost's effect in the next round. The trajectory costs 50 and shows points only while a
 * jump is being charged. The head start costs 50 and sends the round to mountain index 3.
 */
using Xunit;

namespace Tests
{
    public class BoostTests
    {
        [Fact]
        public void TheTrajectoryIsBoughtOnceForFiftyCarrotsAndShowsWhereTheJumpLands()
        {
            using (Play play = Play.AtMenu())
            {
                MainMenuUIController menu = UIManager.Instance.mainMenuUI;
                PlayerDataManager.Instance.Carrots = 40;
                // 40 carrots is short of the price, so the get-carrots popup opens and nothing is
                // spent or activated.
                play.Do("click TrajectoryBoostButton", "click BuyTrajectoryButton", "run 0.1");
                Assert.True(menu.getCarrotsPopup.gameObject.activeInHierarchy);
                Assert.Equal(40, PlayerDataManager.Instance.Carrots);
                Assert.False(GameManager.Instance.IsTrajectoryActivated);

                PlayerDataManager.Instance.Carrots = 120;
                string log = play.Do("click CloseGetCarrotsPopupButton", "click TrajectoryBoostButton", "click BuyTrajectoryButton", "run 0.5");
                Assert.Contains("analytics: Carrots Spent {Amount=50, Reason=trajectory}", log);
                Assert.Equal(70, PlayerDataManager.Instance.Carrots);
                Assert.True(GameManager.Instance.IsTrajectoryActivated);
                // A second purchase attempt is refused with a popup and charges nothing.
                play.Do("click TrajectoryBoostButton", "run 0.1");
                Assert.True(menu.powerupAlreadyActivatedPopup.gameObject.activeInHierarchy);
                Assert.Equal(70, PlayerDataManager.Instance.Carrots);

                // Pressing holds a charged jump, and the predicted points exist only while it is
                // held; releasing clears them.
                play.Do("click ClosePowerupPopupButton", "click PlayButton", "run 2", "press", "run 0.5");
                Assert.NotEmpty(PlayerController.instance.TrajectoryPoints);
                Assert.Contains("trajectory: the charged jump lands at", play.Do("screen"));
                play.Do("release", "run 2");
                Assert.Empty(PlayerController.instance.TrajectoryPoints);
            }
        }

        [Fact]
        public void TheHeadStartIsOfferedPastTheSecondCheckpointAndSpringsToIt()
        {
            using (Play play = Play.AtMenu())
            {
                Assert.False(UIManager.Instance.mainMenuUI.headstartBoost.activeSelf);
                // Checkpoint and rounds played are set directly, and the menu shows the head start
                // offer only after the restart.
                PlayerDataManager.Instance.Checkpoint = 7;
                PlayerDataManager.Instance.RoundsPlayed = 2;
                PlayerDataManager.Instance.Carrots = 60;
                play.Restart();
                play.Launched();
                Assert.True(UIManager.Instance.mainMenuUI.headstartBoost.activeSelf);

                play.Do("click HeadstartBoostButton", "click BuyHeadstartButton", "run 0.5");
                // 60 minus the price of 50.
                Assert.Equal(10, PlayerDataManager.Instance.Carrots);
                string log = play.Do("click PlayButton", "run 3");
                Assert.Contains("sound: Headstart", log);
                Mountain mountain = WorldManager.Instance.CurrentMountainInPlay;
                Assert.Equal(3, mountain.MountainIndex);
                Assert.Null(mountain.BigCarrot);
                Assert.True(PlayerController.instance.IsGrounded);
                // The player lands grounded on that mountain's starting platform, between its
                // upper corners, with no big carrot on the mountain and a multiplier of 4.
                Assert.InRange(PlayerController.instance.Transform.position.x, Mountain.GetCornerOfPlatform(mountain.StartingPlatform, PlatformCorner.UpperLeft).x, Mountain.GetCornerOfPlatform(mountain.StartingPlatform, PlatformCorner.UpperRight).x);
                Assert.Equal("x 4", UIManager.Instance.inGameUI.multiplierText.text);
            }
        }
    }
}
