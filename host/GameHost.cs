// The start of the program: launches the engine stand-in with the game's scenes and takes typed commands,
// printing the log lines as they happen and, on "screen", the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnitySocial;
using UnitySocial.Entities;

namespace Host
{
    public sealed class GameHost : IDisposable
    {
        public const string Commands = "run S | press | release | hold S | click NAME | key KEYCODE | type NAME TEXT | challenge NAME | social-reward N | screen | quit";

        readonly TextWriter output;

        public GameHost(TextWriter output)
        {
            this.output = output;
        }

        public void Launch(string dataDirectory, bool developmentBuild)
        {
            Directory.CreateDirectory(dataDirectory);
            Headless.Player.Start(dataDirectory, developmentBuild);
            Application.logMessageReceived += Print;
            Scenes.Register();
            Headless.Player.Launch();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Print;
        }

        void Print(string message, string stackTrace, LogType type)
        {
            switch (type)
            {
                case LogType.Warning: output.WriteLine("warning: " + message); break;
                case LogType.Error: output.WriteLine("error: " + message); break;
                case LogType.Exception: output.WriteLine("exception: " + message); break;
                default: output.WriteLine(message); break;
            }
        }

        // Carries out one command line; false once the program is to end.
        public bool Execute(string line)
        {
            try
            {
                return Command(line);
            }
            catch (Exception e)
            {
                // As in Unity, a script's exception in a handler is logged and the game goes on.
                Debug.LogException(e);
                return true;
            }
        }

        bool Command(string line)
        {
            line = line.Trim();
            if (line.Length == 0) return true;
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "run": Headless.Player.Run(Seconds(argument)); break;
                case "press": Press(); break;
                case "release": Release(); break;
                case "hold":
                    Press();
                    Headless.Player.Run(Seconds(argument));
                    Release();
                    break;
                case "click": Click(Unquote(argument)); break;
                case "key": Key(argument); break;
                case "type": Type(argument); break;
                case "challenge": Challenge(Unquote(argument)); break;
                case "social-reward": SocialReward(argument); break;
                case "screen": output.Write(Screen()); break;
                case "quit":
                    Headless.Player.Quit();
                    return false;
                default: output.WriteLine("unknown command '" + command + "': " + Commands); break;
            }
            return true;
        }

        static float Seconds(string argument)
        {
            float seconds;
            return float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? seconds : 1f;
        }

        static string Unquote(string text) { return text.Trim().Trim('"'); }

        // The touch goes to the full-screen jump button, as the event system would deliver it.
        void Press()
        {
            Headless.Player.Press();
            foreach (IPointerDownHandler handler in JumpButtonHandlers<IPointerDownHandler>()) handler.OnPointerDown(new PointerEventData());
        }

        void Release()
        {
            Headless.Player.Release();
            foreach (IPointerUpHandler handler in JumpButtonHandlers<IPointerUpHandler>()) handler.OnPointerUp(new PointerEventData());
        }

        static T[] JumpButtonHandlers<T>()
        {
            GameObject button = GameObject.Find("JumpButton");
            return button == null ? new T[0] : button.GetComponents<T>();
        }

        void Click(string name)
        {
            Button button = Active<Button>(name);
            if (button == null || !Kit.IsClickable(button))
            {
                output.WriteLine("no button '" + name + "' to click on the screen");
                return;
            }
            button.onClick.Invoke();
        }

        void Key(string argument)
        {
            KeyCode key;
            if (!Enum.TryParse(argument, true, out key))
            {
                output.WriteLine("unknown key '" + argument + "': " + string.Join(", ", Enum.GetNames(typeof(KeyCode)).Skip(1)));
                return;
            }
            Headless.Player.Key(key);
            Headless.Player.Frame();
        }

        void Type(string argument)
        {
            int space = argument.IndexOf(' ');
            string name = space < 0 ? argument : argument.Substring(0, space);
            InputField field = Active<InputField>(name);
            if (field == null)
            {
                output.WriteLine("no input field '" + name + "' on the screen");
                return;
            }
            field.text = space < 0 ? "" : Unquote(argument.Substring(space + 1));
        }

        void Challenge(string name)
        {
            if (!SocialCore.isInitialized)
            {
                output.WriteLine("the social service has not started (it starts once the tutorial is done)");
                return;
            }
            Challenges.onChallengeStarted.Invoke(new ChallengeStatus { name = name });
        }

        void SocialReward(string argument)
        {
            int carrots;
            if (!SocialCore.isInitialized || !int.TryParse(argument, out carrots))
            {
                output.WriteLine(SocialCore.isInitialized ? "social-reward takes a number of carrots" : "the social service has not started (it starts once the tutorial is done)");
                return;
            }
            SocialCore.onRewardClaimed.Invoke(new Dictionary<string, object> { { "reward", carrots } });
        }

        static T Active<T>(string name) where T : Component
        {
            GameObject go = GameObject.Find(name);
            return go == null ? null : go.GetComponent<T>();
        }

        // ---- the screen as text ----

        public static string Screen()
        {
            var text = new StringBuilder();
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null)
            {
                GameObject loading = GameObject.Find("LoadingText");
                text.AppendLine(loading == null ? "(splash screen)" : loading.GetComponent<Text>().text);
                return text.ToString();
            }
            var loose = new List<string>();
            foreach (Transform child in canvas.transform)
            {
                if (!child.gameObject.activeSelf || child.name == "JumpButton" || child.name == "UIManager") continue;
                if (child.GetComponent<Button>() != null)
                {
                    loose.Add("[" + child.name + "]");
                    continue;
                }
                text.AppendLine("== " + child.name);
                var buttons = new List<string>();
                Describe(child, "", text, buttons);
                if (buttons.Count > 0) text.AppendLine("  buttons: " + string.Join(" ", buttons));
            }
            if (loose.Count > 0) text.AppendLine("== also " + string.Join(" ", loose));
            if (UIManager.Instance != null && UIManager.Instance.inGameUI.gameObject.activeSelf) DescribeRound(text);
            DescribeMusic(text);
            if (Time.timeScale == 0f) text.AppendLine("(paused)");
            return text.ToString();
        }

        static void Describe(Transform parent, string path, StringBuilder text, List<string> buttons)
        {
            foreach (Transform child in parent)
            {
                if (!child.gameObject.activeSelf) continue;
                // A bingo tile's face is a copy of a tile prefab under its "Content".
                if (child.name == "Content")
                {
                    Describe(child, path, text, buttons);
                    continue;
                }
                string childPath = path + child.name.Replace("(Clone)", "");
                Text label = child.GetComponent<Text>();
                Image image = child.GetComponent<Image>();
                Button button = child.GetComponent<Button>();
                InputField field = child.GetComponent<InputField>();
                if (label != null && label.text.Length > 0) text.AppendLine("  " + childPath + ": " + label.text);
                if (field != null) text.AppendLine("  " + childPath + " (input field): \"" + field.text + "\"");
                if (button != null && Kit.IsClickable(button)) buttons.Add("[" + child.name + "]");
                else if (image != null && image.sprite != null) text.AppendLine("  " + childPath + " <" + image.sprite.name + ">");
                Describe(child, childPath + "/", text, buttons);
            }
        }

        static void DescribeRound(StringBuilder text)
        {
            PlayerController player = PlayerController.instance;
            Vector3 position = player.Transform.position;
            string state = player.Lost ? "drowned" : player.IsGrounded ? "grounded" : "flying";
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "round: bunny at ({0:F1}, {1:F1}) {2}, score {3}, {4}, carrots {5}, checkpoint {6}",
                position.x, position.y, state, player.Score, UIManager.Instance.inGameUI.multiplierText.text,
                UIManager.Instance.inGameUI.carrotsText.text, PlayerDataManager.Instance.Checkpoint));

            // Recycled mountains still list the pooled platforms a newer mountain took over: each once, by x.
            var ahead = WorldManager.Instance.Mountains.SelectMany(m => m.Platforms).Distinct()
                .Where(p => p.activeInHierarchy && p.CompareTag("FlatTerrain"))
                .Select(p => (left: Mountain.GetCornerOfPlatform(p, PlatformCorner.UpperLeft), right: Mountain.GetCornerOfPlatform(p, PlatformCorner.UpperRight)))
                .Where(p => p.left.x > position.x).OrderBy(p => p.left.x).Take(4)
                .Select(p => string.Format(CultureInfo.InvariantCulture, "{0:F1}..{1:F1} at y {2:F1}", p.left.x, p.right.x, p.left.y)).ToList();
            text.AppendLine("next flat platforms: " + (ahead.Count == 0 ? "none yet" : string.Join(" | ", ahead)));

            if (player.TrajectoryPoints.Count > 0)
            {
                Vector3 end = player.TrajectoryPoints[player.TrajectoryPoints.Count - 1];
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "trajectory: the charged jump lands at ({0:F1}, {1:F1})", end.x, end.y));
            }
        }

        static void DescribeMusic(StringBuilder text)
        {
            MusicManager music = MusicManager.Instance;
            if (music == null) return;
            var playing = new[] { music.menuMusic, music.gameMusic, music.ambience }
                .Where(track => track.isPlaying).Select(track => track.audioSource.clip.name + (track.audioSource.mute ? " (muted)" : "")).ToArray();
            text.AppendLine("music: " + (playing.Length == 0 ? "none" : string.Join(", ", playing)));
        }
    }
}
