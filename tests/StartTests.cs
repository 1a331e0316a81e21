/*
 * Checks launch behaviour. The first launch logs a First Run event, assigns a user ID, starts the
 * tutorial over the in-game UI and writes bingo.txt to the data folder. After PassTutorial, a
 * Restart opens the main menu with the saved carrots. A hold that is too short leaves the tutorial
 * idle and the bunny where it started.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstLaunchPlaysTheTutorialAndALaterOneOpensTheMenuWithTheSavedCarrots()
        {
            using (var play = new Play())
            {
                string log = play.Launched();
                Assert.Contains("analytics: First Run", log);
                Assert.False(string.IsNullOrEmpty(PlayerDataManager.Instance.UserID));
                Assert.True(GameManager.Instance.IsTutorialActive);
                Assert.True(UIManager.Instance.tutorialUI.gameObject.activeSelf);
                Assert.True(UIManager.Instance.inGameUI.gameObject.activeSelf);
                Assert.False(UIManager.Instance.mainMenuUI.gameObject.activeSelf);
                // play.Data is the data folder the Play driver uses for this launch.
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(play.Data, "bingo.txt")));

                play.PassTutorial();
                // Read after the tutorial so the menu's carrot label can be compared after the
                // Restart.
                int carrots = PlayerDataManager.Instance.Carrots;
                play.Restart();
                Assert.DoesNotContain("First Run", play.Launched());
                Assert.True(UIManager.Instance.mainMenuUI.gameObject.activeSelf);
                Assert.False(GameManager.Instance.IsTutorialActive);
                Assert.Equal(carrots.ToString(), UIManager.Instance.mainMenuUI.carrotsText.text);
            }
        }

        [Fact]
        public void ReleasingTooEarlyStartsTheTutorialAgain()
        {
            using (var play = new Play())
            {
                play.Launched();
                Vector3 start = PlayerController.instance.Transform.position;
                // A 0.2-second hold is too short. The tutorial goes back to IDLE, stays active and
                // incomplete, and the bunny does not move.
                play.Do("hold 0.2", "run 1");

                Assert.Equal(TutorialUIController.TutorialState.IDLE, UIManager.Instance.tutorialUI.State);
                Assert.True(GameManager.Instance.IsTutorialActive);
                Assert.False(PlayerDataManager.Instance.TutorialCompleted);
                Assert.Equal(start, PlayerController.instance.Transform.position);
                // Press and release are separate commands so the HOLDING state can be read between
                // them.
                play.Do("press", "run 0.1");
                Assert.Equal(TutorialUIController.TutorialState.HOLDING, UIManager.Instance.tutorialUI.State);
                play.Do("release", "run 1");

                play.PassTutorial();
                Assert.True(PlayerDataManager.Instance.TutorialCompleted);
            }
        }
    }
}
