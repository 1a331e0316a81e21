/*
 * Checks the settings screen through scripted clicks. The music and effects mute toggles persist
 * through a Restart, and the feedback button logs an opened mail link. Resetting progress needs
 * two confirmations before it replaces the user ID, clears the carrots and restarts the tutorial.
 * Credits and settings swap with each other. The logs returned by Do and Launched are what the
 * "sound:", "open url:" and "no button" assertions search.
 */
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void MuteIsKeptAcrossLaunchesAndTheFeedbackLinkOpens()
        {
            using (Play play = Play.AtMenu())
            {
                SettingsUIController settings = UIManager.Instance.settingsUI;
                // Each button toggles its channel. One click apiece mutes both channels, and the
                // second round of clicks further down unmutes them.
                play.Do("click SettingsButton", "run 0.5", "click MusicButton", "click SoundButton");
                Assert.True(MusicManager.Instance.IsMuted && SfxManager.Instance.IsMuted);
                Assert.True(MusicManager.Instance.menuMusic.audioSource.mute);
                Assert.True(settings.musicMuteIndicator.gameObject.activeSelf && settings.sfxMuteIndicator.gameObject.activeSelf);
                // The feedback click is logged as an opened mailto URL.
                Assert.Contains("open url: mailto:contact@studio.example", play.Do("click SettingsFeedbackButton"));

                play.Restart();
                // The startup log plus opening settings must hold no "sound:" line, so the saved
                // mute is in force before any click sound could play.
                string log = play.Launched() + play.Do("click SettingsButton", "run 0.5");
                Assert.DoesNotContain("sound:", log);
                Assert.True(MusicManager.Instance.menuMusic.audioSource.mute);
                Assert.True(settings.musicMuteIndicator.gameObject.activeSelf);

                play.Do("click MusicButton", "click SoundButton");
                Assert.False(MusicManager.Instance.IsMuted || SfxManager.Instance.IsMuted);
                Assert.False(MusicManager.Instance.menuMusic.audioSource.mute);
                // Once unmuted, leaving settings plays the UI click sound again.
                Assert.Contains("sound: Uiclick", play.Do("click SettingsBackButton"));
            }
        }

        [Fact]
        public void ResettingProgressWipesTheDataAndStartsAtTheTutorial()
        {
            using (Play play = Play.AtMenu())
            {
                string user = PlayerDataManager.Instance.UserID;
                PlayerDataManager.Instance.Carrots = 500;
                // The reset button lies under both confirmations until each is clicked away.
                play.Do("click SettingsButton", "run 0.5");
                Assert.DoesNotContain("[ResetConfirmedButton]", play.Do("screen"));
                // ResetConfirmedButton is clicked before ResetProgressButton and once more right
                // after it, and both of those clicks find no button.
                string log = play.Do("click ResetConfirmedButton", "click ResetProgressButton", "click ResetConfirmedButton", "run 1");
                // Splitting on the message gives one more piece than there are matches, so Length
                // - 1 counts the failed clicks: 2.
                Assert.Equal(2, log.Split("no button 'ResetConfirmedButton'").Length - 1);
                // The unchanged user ID shows that nothing was reset by the first confirmation
                // alone.
                Assert.Equal(user, PlayerDataManager.Instance.UserID);
                play.Do("click AreYouSureButton", "click ResetConfirmedButton", "run 2");
                // After the second confirmation the reset issues a new user ID, sets carrots to 0
                // and re-enters the tutorial with its UI shown.
                Assert.NotEqual(user, PlayerDataManager.Instance.UserID);
                Assert.Equal(0, PlayerDataManager.Instance.Carrots);
                Assert.False(PlayerDataManager.Instance.TutorialCompleted);
                Assert.True(GameManager.Instance.IsTutorialActive);
                Assert.True(UIManager.Instance.tutorialUI.gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheCreditsOpenFromTheSettingsAndCloseBackToThem()
        {
            using (Play play = Play.AtMenu())
            {
                // Credits replace settings, and the back button from credits returns to settings
                // rather than to the menu.
                play.Do("click SettingsButton", "run 0.5", "click CreditsButton", "run 0.5");
                Assert.True(UIManager.Instance.creditsUI.gameObject.activeSelf);
                Assert.False(UIManager.Instance.settingsUI.gameObject.activeSelf);
                play.Do("click CreditsBackButton", "run 0.5");
                Assert.False(UIManager.Instance.creditsUI.gameObject.activeSelf);
                Assert.True(UIManager.Instance.settingsUI.gameObject.activeSelf);
            }
        }
    }
}
