// Stand-in for the Unity Social SDK (a social service, not rebuilt). Initialize reports success; the
// service's own overlay is played by the host, which starts challenges and grants rewards through these
// events; the play session is logged.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnitySocial.Entities;

namespace UnitySocial
{
    public static class SocialCore
    {
        public static UnityEvent<bool> onInitialized = new UnityEvent<bool>();
        public static UnityEvent onGameShouldPause = new UnityEvent();
        public static UnityEvent onGameShouldResume = new UnityEvent();
        public static UnityEvent<Dictionary<string, object>> onRewardClaimed = new UnityEvent<Dictionary<string, object>>();

        public static bool isInitialized { get; private set; }

        internal static void Reset()
        {
            isInitialized = false;
            onInitialized = new UnityEvent<bool>();
            onGameShouldPause = new UnityEvent();
            onGameShouldResume = new UnityEvent();
            onRewardClaimed = new UnityEvent<Dictionary<string, object>>();
            Challenges.onChallengeStarted = new UnityEvent<ChallengeStatus>();
        }

        public static void Initialize()
        {
            isInitialized = true;
            Debug.Log("social: service initialized");
            onInitialized.Invoke(true);
        }
    }

    public static class Challenges
    {
        public static UnityEvent<ChallengeStatus> onChallengeStarted = new UnityEvent<ChallengeStatus>();
    }

    public static class PlaySession
    {
        public static void Begin() { Debug.Log("social: play session begins"); }
        public static void End() { Debug.Log("social: play session ends"); }

        public static void SendEvent(string key, double value, string[] tags)
        {
            Debug.Log("social: play session event " + key + " = " + value + (tags.Length > 0 ? " [" + string.Join(", ", tags) + "]" : ""));
        }
    }
}

namespace UnitySocial.Entities
{
    public sealed class ChallengeStatus
    {
        public string name;
    }
}
