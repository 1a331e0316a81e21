// The host's handle on the engine stand-in: what the Unity player does outside the scripts (project
// settings, the scenes in the build, prefab assets, the frame loop, touches and keys, quitting).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Headless
{
    public static class Player
    {
        // Starts afresh, as a new process would: nothing loaded, game time at 0, the services not yet
        // initialized, saved data read from dataPath.
        public static void Start(string dataPath, bool developmentBuild)
        {
            Engine.Reset();
            UnityEngine.Advertisements.Advertisement.Reset();
            Unity.AutoTune.AutoTune.Reset();
            UnitySocial.SocialCore.Reset();
            Application.s_PersistentDataPath = dataPath;
            Debug.s_IsDebugBuild = developmentBuild;
        }

        public static void SetLayerName(int layer, string name) { LayerMask.SetLayerName(layer, name); }

        public static void AddSortingLayer(string name)
        {
            if (!SortingLayer.s_Layers.Contains(name)) SortingLayer.s_Layers.Add(name);
        }

        public static void AddScene(string name, Action build) { Engine.RegisterScene(name, build); }

        // Loads the first scene of the build at once, as the player does at launch.
        public static void Launch() { Engine.LoadScene(0); }

        public static void Frame() { Engine.Frame(); }

        // Lets that many seconds of frames pass (game time, when Time.timeScale is 1).
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        // A prefab asset: never awake, never updated, only copied by Instantiate.
        public static GameObject NewPrefab(string name, params Type[] components)
        {
            var prefab = new GameObject(name, Array.FindAll(components, t => t == typeof(RectTransform)));
            Engine.MarkAsset(prefab);
            foreach (Type type in components)
                if (type != typeof(RectTransform)) prefab.AddComponent(type);
            return prefab;
        }

        public static IEnumerable<GameObject> SceneObjects { get { return new List<GameObject>(Engine.SceneObjects); } }
        public static int ErrorCount { get { return Engine.ErrorCount; } }

        // The touch: the "Fire1" button, held until released.
        public static void Press()
        {
            Input.s_Fire = true;
        }

        public static void Release()
        {
            Input.s_Fire = false;
        }

        // A key pressed and released: down during the next frame.
        public static void Key(KeyCode key) { Input.s_KeyFrames[key] = Time.frameCount + 1; }

        // Unity saves the player preferences when the application quits.
        public static void Quit() { PlayerPrefs.Save(); }
    }
}
