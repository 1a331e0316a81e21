// Stand-in for Unity's Animator. Nothing is drawn: an animator holds a controller (asset data the host
// builds) whose clips are named after the triggers that play them. A trigger set (and not reset) starts
// its clip at the animator's next update; the clip's animation events go as messages to the animator's
// GameObject at their times, unless a later trigger's clip replaces it first. A trigger with no clip
// changes nothing; a disabled animator or an inactive object plays nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;

        public AnimationEvent(float time, string functionName) { this.time = time; this.functionName = functionName; }
    }

    public sealed class AnimationClip : Object
    {
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public sealed class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        readonly List<string> m_Triggers = new List<string>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        AnimationClip m_Clip;
        float m_ClipTime;
        int m_NextEvent;

        public void SetTrigger(string name)
        {
            if (!isActiveAndEnabled || runtimeAnimatorController == null) return;
            m_Triggers.Remove(name);
            m_Triggers.Add(name);
            Engine.PlayingAnimators.Add(this);
        }

        public void ResetTrigger(string name) { m_Triggers.Remove(name); }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }

        public void StopPlayback() { m_Clip = null; }

        internal void Stop()
        {
            m_Clip = null;
            m_Triggers.Clear();
        }

        // Advances the clip and sends the events that are due; false once there is nothing left to play.
        internal bool Advance(float deltaTime)
        {
            if (m_Destroyed) return false;
            if (!isActiveAndEnabled) return m_Clip != null;
            // The newest trigger set since the last frame that has a clip starts it; all are used up.
            for (int i = m_Triggers.Count - 1; i >= 0; i--)
            {
                AnimationClip triggered = Array.Find(runtimeAnimatorController.animationClips, c => c.name == m_Triggers[i]);
                if (triggered == null) continue;
                m_Clip = triggered;
                m_ClipTime = 0f;
                m_NextEvent = 0;
                break;
            }
            m_Triggers.Clear();
            if (m_Clip == null) return false;
            m_ClipTime += deltaTime;
            AnimationClip clip = m_Clip;
            while (m_Clip == clip && m_NextEvent < clip.events.Length && clip.events[m_NextEvent].time <= m_ClipTime + 1e-4f)
            {
                AnimationEvent animationEvent = clip.events[m_NextEvent++];
                if (!gameObject.activeInHierarchy || !enabled) return false;
                Engine.SendMessage(gameObject, animationEvent.functionName);
            }
            if (m_Clip == clip && m_NextEvent >= clip.events.Length) m_Clip = null;
            return m_Clip != null;
        }
    }
}
