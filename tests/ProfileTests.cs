/*
 * Plays rounds with the scripted Play driver and checks the game-over profile panel. A name typed
 * after a loss records that round's score, and the panel shows that player's best. The leaderboard
 * lists only the top entry. Later rounds check that the stored best survives going Home and only
 * ever rises.
 */
using Xunit;

namespace Tests
{
    public class ProfileTests
    {
        [Fact]
        public void ANameTypedAtGameOverKeepsThatPlayersBestAndTheLeaderboardShowsTheLeader()
        {
            using (Play play = Play.AtMenu())
            {
                play.Do("click PlayButton", "run 2");
                play.Do(Hops.HoldOntoNextMountain(), "run 2.5");
                Hops.HopToEndOfMountain(play);
                // Read after hopping to the end of the mountain and before the fall, so this is
                // the score the round ends with; the submitted best must equal it.
                int best = PlayerController.instance.Score;
                // The continue offer is declined so the waterfall fall ends the round instead of
                // resuming it.
                play.Do(Hops.HoldIntoWaterfall(), "run 2.5", "click CancelContinueButton");
                play.ToGameOver();
                // Looked up from the game-over UI again after Home, because that panel belongs to
                // the reloaded scene.
                ProfileManager profile = UIManager.Instance.gameOverUI.profileManager;
                play.Do("type ProfileNameField ana", "click SubmitButton");
                Assert.Equal("1. ana's Best: " + best + "m", profile.gameOverText.text);
                Assert.Equal("1. ana - " + best + "m", profile.leaderboardText.text);

                // The profile outlives Home's scene load; a lower score keeps the best; another player below
                // the leader leaves the leaderboard.
                play.Do("click HomeButton", "run 1", "click PlayButton", "run 2");
                play.Do(Hops.HoldIntoWaterfall());
                play.ToGameOver();
                profile = UIManager.Instance.gameOverUI.profileManager;
                Assert.Equal("1. ana - " + best + "m", profile.leaderboardText.text);
                play.Do("type ProfileNameField ana", "click SubmitButton");
                Assert.Equal("1. ana's Best: " + best + "m", profile.gameOverText.text);
                play.Do("type ProfileNameField bo", "click SubmitButton");
                // bo's first submission records this round's score of 0, because the round ended
                // in the waterfall without a scoring hop.
                Assert.Equal("1. bo's Best: 0m", profile.gameOverText.text);
                Assert.Equal("1. ana - " + best + "m", profile.leaderboardText.text);

                // A high score, a lower one, then one between them: the high one stays the best.
                profile.SetCurrentPlayerScore(best + 10);
                profile.SetCurrentPlayerScore(0);
                profile.SetCurrentPlayerScore(best + 5);
                // GetScores is keyed by player name, and bo's entry still holds best + 10 after
                // the 0 and best + 5 submissions.
                Assert.Equal(best + 10, profile.GetScores()["bo"]);
            }
        }
    }
}
