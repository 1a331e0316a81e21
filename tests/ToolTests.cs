/*
 * Tests development tooling through the Play harness: how the build flag changes debug options and
 * first-run analytics, what the testing panel's buttons do, and the C key's screenshot. Each test
 * opens a Play in a using block so it is disposed even when an assertion fails; Launched and Do
 * return text output that the assertions search.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ToolTests
    {
        [Fact]
        public void DebugOptionsHoldOnlyInADevelopmentBuild()
        {
            // With true as the second argument, launching logs no First Run analytics line and
            // sets ForceCarrotArcs; the default Play below shows the opposite on both counts.
            using (var play = new Play(null, true))
            {
                Assert.DoesNotContain("First Run", play.Launched());
                Assert.True(DebugOptions.Instance.ForceCarrotArcs);
            }
            using (var play = new Play())
            {
                Assert.Contains("analytics: First Run", play.Launched());
                Assert.False(DebugOptions.Instance.ForceCarrotArcs);
            }
        }

        [Fact]
        public void TheTestingPanelPausesResetsTheHighscoreAndReloadsTheLevel()
        {
            using (Play play = Play.AtMenu())
            {
                Assert.False(GameManager.Instance.testingParameters.TestingUIPanel.activeSelf);
                play.Do("click TestingUIToggleButton");
                Assert.True(GameManager.Instance.testingParameters.TestingUIPanel.activeSelf);
                play.Do("click ClearDebugTextButton");
                Assert.Equal(">", GameObject.Find("DebugText").GetComponent<UnityEngine.UI.Text>().text);

                play.Do("click PauseButton");
                // Time.time must stay unchanged across one second of run while paused; the second
                // PauseButton click resumes it, so time then advances.
                float time = Time.time;
                play.Do("run 1");
                Assert.Equal(time, Time.time);
                Assert.Contains("(paused)", play.Do("screen"));
                play.Do("click PauseButton", "run 1");
                Assert.True(Time.time > time);

                PlayerDataManager.Instance.Highscore = 40;
                play.Do("click ResetHighscoreButton");
                Assert.Equal(0, PlayerDataManager.Instance.Highscore);

                GameManager game = GameManager.Instance;
                // The half second of run gives the reload time to finish; a different GameManager
                // instance proves the level was rebuilt, and the panel must stay open through both
                // the reload and Restart.
                play.Do("click ReloadLevelButton", "run 0.5");
                Assert.NotSame(game, GameManager.Instance);
                Assert.True(GameManager.Instance.testingParameters.TestingUIPanel.activeSelf);

                play.Restart();
                play.Launched();
                Assert.True(GameManager.Instance.testingParameters.TestingUIPanel.activeSelf);
            }
        }

        [Fact]
        public void KeyCWritesAScreenshot()
        {
            using (var play = new Play())
            {
                play.Launched();
                // Subtracting one second leaves margin, so a file written within the same second
                // as this reading still passes the >= check below.
                DateTime before = DateTime.Now.AddSeconds(-1);
                Assert.Contains("screenshot: Screenshots/Screenshot_", play.Do("key C"));
                // The newest PNG by write time is taken as this test's shot, and it is deleted
                // afterwards so repeated runs do not pile up files.
                FileInfo shot = new DirectoryInfo("Screenshots").GetFiles("*.png").OrderBy(f => f.LastWriteTime).Last();
                Assert.True(shot.LastWriteTime >= before);
                shot.Delete();
            }
        }
    }
}
