// Drives the game through the host as a user does, from a data folder of its own.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    sealed class Play : IDisposable
    {
        public readonly string Data;
        readonly StringWriter output = new StringWriter();
        GameHost host;

        public Play(string data = null, bool development = false)
        {
            Data = data ?? Path.Combine(Path.GetTempPath(), "bunny-tests", Guid.NewGuid().ToString("N"));
            UnitySocialManager.IsTopMyHopChallengeActive = false;
            UnitySocialManager.IsCarrotHoarderChallengeActive = false;
            UnitySocialManager.IsRottenCarrotsChallengeActive = false;
            host = new GameHost(output);
            host.Launch(Data, development);
        }

        public string Output { get { return output.ToString(); } }

        // Runs the commands and returns what they printed.
        public string Do(params string[] commands)
        {
            int start = output.GetStringBuilder().Length;
            foreach (string command in commands) host.Execute(command);
            return output.ToString().Substring(start);
        }

        // Quits and launches again on the same data, as a second run of the program.
        public void Restart()
        {
            host.Execute("quit");
            host.Dispose();
            host = new GameHost(output);
            host.Launch(Data, false);
        }

        // Set by a test that makes the game log an error on purpose.
        public bool ExpectErrors;

        public void Dispose()
        {
            host.Dispose();
            if (Headless.Player.ErrorCount > 0 && !ExpectErrors)
                throw new InvalidOperationException("the game logged errors:\n" + Output);
        }

        // Past the engine's splash into the main scene.
        public string Launched()
        {
            return Do("run 4");
        }

        // A second launch on data where the tutorial is done: the main menu.
        public static Play AtMenu(bool development = false)
        {
            var play = new Play(null, development);
            play.Launched();
            play.PassTutorial();
            play.Restart();
            play.Launched();
            return play;
        }

        // After a death that ends the round: waits out the bingo stamps, if any, back to the game-over screen.
        public void ToGameOver()
        {
            Do("run 2");
            for (int i = 0; i < 20 && UIManager.Instance.bingoUI.gameObject.activeSelf && !UIManager.Instance.bingoUI.backButton.activeInHierarchy; i++) Do("run 1");
            if (UIManager.Instance.bingoUI.gameObject.activeSelf) Do("click BingoBackButton", "run 1");
        }

        // Onto the next mountain, along it to its last platform and off it into the waterfall.
        public void DrownPastTheFirstMountain()
        {
            Do(Hops.HoldOntoNextMountain(), "run 2.5");
            Hops.HopToEndOfMountain(this);
            Do(Hops.HoldIntoWaterfall(), "run 2.5");
        }

        // Holds until the tutorial says release, then lets go and lets the bunny land.
        public void PassTutorial()
        {
            Do("press");
            for (int i = 0; i < 40 && !UIManager.Instance.tutorialUI.releaseIndicator.gameObject.activeInHierarchy; i++) Do("run 0.1");
            Do("release", "run 2");
        }
    }
}
