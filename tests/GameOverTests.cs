/*
 * Plays a round onto the second mountain and along to its end, drowns, cancels the continue and
 * checks the game-over screen. That screen must show the score, the carrots earned that round, a
 * new-highscore badge and the highscore stored in the data folder's PlayerPrefs.txt. Retry then
 * starts a fresh round at score 0 on a hill, a worse second round keeps the old highscore, and
 * Home returns to the main menu showing the carrot total.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class GameOverTests
    {
        [Fact]
        public void GameOverShowsTheRoundSavesANewHighscoreAndOffersRetryAndHome()
        {
            using (Play play = Play.AtMenu())
            {
                int carrots = PlayerDataManager.Instance.Carrots;
                play.Do("click PlayButton", "run 2");
                play.Do(Hops.HoldOntoNextMountain(), "run 2.5");
                play.Do(Hops.HoldOnto(Hops.FlatAhead()[0]), "run 2.5");
                int score = PlayerController.instance.Score;
                Assert.True(score > 0);

                Hops.HopToEndOfMountain(play);
                // Read again at the mountain's end, because the fall into the waterfall adds
                // nothing and this value must match the game-over screen.
                score = PlayerController.instance.Score;
                play.Do(Hops.HoldIntoWaterfall(), "run 2.5", "click CancelContinueButton");
                // Taken before a bingo card the round completes pays its reward.
                int earned = PlayerDataManager.Instance.Carrots - carrots;
                play.ToGameOver();
                GameOverUIController gameOver = UIManager.Instance.gameOverUI;
                Assert.True(gameOver.gameObject.activeSelf);
                Assert.Equal(score.ToString(), gameOver.scoreText.text);
                Assert.Equal(earned.ToString(), gameOver.carrotsText.text);
                Assert.Equal(score.ToString(), gameOver.highscoreText.text);
                Assert.True(gameOver.newHighscoreImage.gameObject.activeSelf);
                // Prefs are saved as tab-separated lines of name, type and value.
                Assert.Contains("Highscore\tint\t" + score, File.ReadAllText(Path.Combine(play.Data, "PlayerPrefs.txt")));

                play.Do("click RetryButton", "run 2");
                Assert.True(UIManager.Instance.inGameUI.gameObject.activeSelf);
                Assert.Equal(0, PlayerController.instance.Score);
                Assert.Equal(Mountain.MountainType.Hill, WorldManager.Instance.Mountains[0].Type);

                // A lower score is not a new highscore.
                play.Do(Hops.HoldIntoWaterfall());
                play.ToGameOver();
                Assert.False(gameOver.newHighscoreImage.gameObject.activeSelf);
                Assert.Equal(score, PlayerDataManager.Instance.Highscore);

                play.Do("click HomeButton", "run 1");
                Assert.True(UIManager.Instance.mainMenuUI.gameObject.activeSelf);
                Assert.Equal(PlayerDataManager.Instance.Carrots.ToString(), UIManager.Instance.mainMenuUI.carrotsText.text);
            }
        }
    }
}
