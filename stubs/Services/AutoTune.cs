// Stand-in for Unity AutoTune and its performance recorder (a tuning service, not rebuilt). There is no
// tuning server: Fetch calls back with the settings it was given. The recorder counts the frames and the
// game time between BeginExperiment and EndExperiment and logs the average frame rate.
using System;
using System.Collections.Generic;
using Unity.Performance;
using UnityEngine;

namespace Unity.AutoTune
{
    public static class AutoTune
    {
        public enum Endpoint { Production }

        static Dictionary<string, object> s_Defaults;
        static PerfRecorder s_Recorder;

        internal static void Reset()
        {
            s_Defaults = null;
            s_Recorder = null;
        }

        public static void Init(string key, bool logging, Dictionary<string, object> defaults, Endpoint endpoint)
        {
            s_Defaults = new Dictionary<string, object>(defaults);
            s_Recorder = new PerfRecorder();
            if (logging) Debug.Log("autotune: initialized (" + endpoint + "), no tuning server: the defaults apply");
        }

        public static void Fetch(Action<Dictionary<string, object>, int> callback)
        {
            callback(new Dictionary<string, object>(s_Defaults), 0);
        }

        public static PerfRecorder GetPerfRecorder() { return s_Recorder; }
    }
}

namespace Unity.Performance
{
    public sealed class PerfRecorder
    {
        string m_Name;
        int m_StartFrame;
        float m_StartTime;

        public void BeginExperiment(string name)
        {
            m_Name = name;
            m_StartFrame = Time.frameCount;
            m_StartTime = Time.time;
        }

        public void EndExperiment()
        {
            int frames = Time.frameCount - m_StartFrame;
            float seconds = Time.time - m_StartTime;
            Debug.Log(string.Format("perf: experiment {0}: {1} frames in {2:F2} s{3}", m_Name, frames, seconds,
                seconds > 0f ? string.Format(" ({0:F1} fps)", frames / seconds) : ""));
        }
    }
}
