/*
 * Drives the social challenge commands of the Play driver. A challenge started from the menu
 * begins a play session and runs a round with IsMultiplayerActive set and no continue offer. The
 * round's end logs a score event and the session end and clears the challenge flag. Rotten Carrots
 * changes how mountains are generated, and Carrot Hoarder submits carrots collected rather than
 * distance. OnMultiplayerChallengeEnded is given both values and submits the first one when Rotten
 * Carrots ends and the second when Carrot Hoarder ends.
 */
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class SocialTests
    {
        [Fact]
        public void AChallengeRoundEndsWithoutAContinueAndSubmitsItsScore()
        {
            using (var play = new Play())
            {
                // A bare launch, unlike AtMenu, leaves the social service unstarted, and the
                // challenge command reports that.
                play.Launched();
                Assert.Contains("the social service has not started", play.Do("challenge \"Top My Hop\""));
            }
            using (Play play = Play.AtMenu())
            {
                int highscore = PlayerDataManager.Instance.Highscore;
                string log = play.Do("challenge \"Top My Hop\"", "run 3");
                Assert.Contains("social: play session begins", log);
                Assert.True(GameManager.Instance.IsMultiplayerActive);
                Assert.True(UIManager.Instance.inGameUI.gameObject.activeSelf);

                // The score is read after drowning but before the 1-second run in which game over
                // arrives.
                play.DrownPastTheFirstMountain();
                int score = PlayerController.instance.Score;
                log = play.Do("run 1");
                // A challenge round skips the continue popup and goes straight to game over.
                Assert.False(UIManager.Instance.inGameUI.continuePopup.gameObject.activeInHierarchy);
                Assert.True(UIManager.Instance.gameOverUI.gameObject.activeSelf);
                // play.Output holds the whole accumulated log, so these events can have been
                // written in any earlier step.
                Assert.Contains("social: play session event scorechallenge = " + score, play.Output);
                Assert.Contains("social: play session ends", play.Output);
                Assert.Contains("perf: experiment MultiplayerFPS", play.Output);
                Assert.False(UnitySocialManager.IsTopMyHopChallengeActive);
                // The challenge round's score does not replace the saved highscore.
                Assert.Equal(highscore, PlayerDataManager.Instance.Highscore);

                // Home loads the scene again; the service's reward still comes once.
                play.Do("click HomeButton", "run 1");
                int carrots = PlayerDataManager.Instance.Carrots;
                play.Do("social-reward 25");
                // An exact +25 means the reward was applied once, not once per loaded scene.
                Assert.Equal(carrots + 25, PlayerDataManager.Instance.Carrots);
            }
        }

        [Fact]
        public void RottenCarrotsRaiseLowMountainsOfLongPlatformsWithSingleCarrots()
        {
            using (Play play = Play.AtMenu())
            {
                play.Do("challenge \"Rotten Carrots\"", "run 3");
                Assert.True(UnitySocialManager.IsRottenCarrotsChallengeActive);
                play.Do(Hops.HoldOntoNextMountain(), "run 2.5");
                Mountain mountain = WorldManager.Instance.CurrentMountainInPlay;
                // Elevation 5: three flat platforms up to the peak, three down.
                Assert.Equal(1 + 2 * 3 + 2, mountain.IndexOfPeakPlatform);
                // Compared to 3 decimal places.
                Assert.Equal(Mountain.MAX_FLAT_PLATFORM_LENGTH, Mountain.GetLengthOfPlatform(mountain.Platforms[3]), 3);
                Assert.Null(mountain.BigCarrot);
                // There is no big carrot, and exactly one small carrot lies within 3 units either
                // side of the peak's x.
                Assert.Single(mountain.SmallCarrots, carrot => carrot.transform.position.x > mountain.PeakPlatform.transform.position.x - 3f && carrot.transform.position.x < mountain.PeakPlatform.transform.position.x + 3f);
            }
        }

        [Fact]
        public void TheCarrotHoarderSubmitsItsCarrots()
        {
            using (Play play = Play.AtMenu())
            {
                play.Do("challenge \"Carrot Hoarder\"", "run 3");
                Assert.True(GameManager.Instance.wasCarrotHoarderActiveForRound);
                // One tall mountain with carrot arcs; its ending platform ends the round.
                Mountain mountain = WorldManager.Instance.CurrentMountainInPlay;
                Assert.Equal(Mountain.MountainType.Normal, mountain.Type);
                // The bunny starts on this mountain's starting platform at HEIGHT_ABOVE_PLATFORM
                // above it, to 1 decimal place.
                Assert.Equal(mountain.StartingPlatform.transform.position.y + PlayerController.HEIGHT_ABOVE_PLATFORM, PlayerController.instance.Transform.position.y, 1);
                Hops.HopToEndOfMountain(play);
                play.Do("run 2");
                // Reaching the ending platform ends the round without generating another mountain,
                // and the player is not marked Lost.
                Assert.Single(WorldManager.Instance.Mountains);
                Assert.False(PlayerController.instance.Lost);
                Assert.True(UIManager.Instance.gameOverUI.gameObject.activeSelf);
                Assert.False(UIManager.Instance.inGameUI.continuePopup.gameObject.activeInHierarchy);
                // More than 5 carrots shows the arcs were collected, and that count is the
                // submitted score.
                Assert.True(GameManager.Instance.carrotsCollected > 5);
                Assert.Contains("social: play session event scorechallenge = " + GameManager.Instance.carrotsCollected, play.Output);
                Assert.False(UnitySocialManager.IsCarrotHoarderChallengeActive);
            }
        }

        [Fact]
        public void ADeathEndsOnlyTheFirstActiveChallenge()
        {
            using (Play play = Play.AtMenu())
            {
                // Both flags are set by hand to check the order in which the end handler clears
                // them.
                UnitySocialManager.IsCarrotHoarderChallengeActive = true;
                UnitySocialManager.IsRottenCarrotsChallengeActive = true;
                UnitySocialManager.Instance.OnMultiplayerChallengeEnded(70, 12);
                Assert.False(UnitySocialManager.IsCarrotHoarderChallengeActive);
                Assert.True(UnitySocialManager.IsRottenCarrotsChallengeActive);
                Assert.Contains("scorechallenge = 12", play.Output);
                UnitySocialManager.Instance.OnMultiplayerChallengeEnded(70, 12);
                Assert.False(UnitySocialManager.IsMultiplayerChallengeActive);
                Assert.Contains("scorechallenge = 70", play.Output);
            }
        }
    }
}
