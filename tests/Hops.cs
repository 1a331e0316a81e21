// Moves the bunny as a player would: holding the screen just long enough to land on a chosen platform.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Tests
{
    static class Hops
    {
        // The hold, in seconds, whose jump lands the bunny's centre on that point (same solve as the game's
        // jumps: the incline of BASE_JUMP_VELOCITY, the charge growing 1.5 per second from 1).
        public static string HoldFor(Vector2 landing)
        {
            PlayerController player = PlayerController.instance;
            Vector3 from = player.Transform.position;
            float incline = player.BASE_JUMP_VELOCITY.y / player.BASE_JUMP_VELOCITY.x;
            float duration = Mathf.Sqrt(2f * (landing.y - incline * (landing.x - from.x) - from.y) / player.GRAVITY.y);
            float charge = (landing.x - from.x) / duration / player.BASE_JUMP_VELOCITY.x;
            return "hold " + ((charge - 1f) / 1.5f).ToString("F3", CultureInfo.InvariantCulture);
        }

        // The hold that lands in the middle of the platform.
        public static string HoldOnto(GameObject platform)
        {
            Vector3 top = (Mountain.GetCornerOfPlatform(platform, PlatformCorner.UpperLeft) + Mountain.GetCornerOfPlatform(platform, PlatformCorner.UpperRight)) * 0.5f;
            return HoldFor(new Vector2(top.x, top.y + 0.721f));
        }

        // Onto the next mountain's first platform; when it is not generated yet, where it will start.
        public static string HoldOntoNextMountain()
        {
            WorldManager world = WorldManager.Instance;
            if (world.Mountains.Count > world.ArrayIndexOfCurrentMountainInPlay + 1)
                return HoldOnto(world.Mountains[world.ArrayIndexOfCurrentMountainInPlay + 1].StartingPlatform);
            Vector3 anchor = world.CurrentMountainInPlay.RightAnchor;
            return HoldFor(new Vector2(anchor.x + 7f, anchor.y + 0.721f));
        }

        // Short of the next mountain, into the waterfall before it.
        public static string HoldIntoWaterfall()
        {
            Vector3 end = WorldManager.Instance.CurrentMountainInPlay.RightAnchor;
            return HoldFor(new Vector2(end.x + 2.2f, end.y - 1f));
        }

        // Hops from flat to flat until the bunny stands on its mountain's last platform.
        public static void HopToEndOfMountain(Play play)
        {
            Mountain mountain = WorldManager.Instance.CurrentMountainInPlay;
            for (int hop = 0; hop < 60 && !PlayerController.instance.Lost && WorldManager.Instance.CurrentMountainInPlay == mountain &&
                   PlayerController.instance.Transform.position.x < Mountain.GetCornerOfPlatform(mountain.EndingPlatform, PlatformCorner.UpperLeft).x; hop++)
                play.Do(HoldOnto(FlatAhead()[0]), "run 2.5");
        }

        // The flat platforms ahead of the bunny, nearest first.
        public static List<GameObject> FlatAhead()
        {
            var ahead = new List<GameObject>();
            // Recycled mountains still list the pooled platforms newer ones took over.
            float x = PlayerController.instance.Transform.position.x;
            foreach (Mountain mountain in WorldManager.Instance.Mountains)
                foreach (GameObject platform in mountain.Platforms)
                    if (platform.activeInHierarchy && platform.CompareTag("FlatTerrain") && !ahead.Contains(platform) &&
                        Mountain.GetCornerOfPlatform(platform, PlatformCorner.UpperLeft).x > x)
                        ahead.Add(platform);
            ahead.Sort((a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
            return ahead;
        }
    }
}
