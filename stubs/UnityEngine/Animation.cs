// Stand-in for Unity's Animator. Nothing is drawn: an animator holds a controller (asset data the host
// builds) whose clips are named after the triggers that play them. SetTrigger starts that clip; its
// animation events go as messages to the animator's GameObject at their times, unless a later trigger's
// clip replaces it first. A trigger with no clip changes nothing; a disabled animator or an inactive object
// plays nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;

        public AnimationEvent() { }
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

        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        AnimationClip m_Clip;
        float m_ClipTime;
        int m_NextEvent;

        // The last trigger that started a clip, for whoever reads the screen.
        public string currentClip { get { return m_Clip == null ? null : m_Clip.name; } }

        public void SetTrigger(string name)
        {
            if (!isActiveAndEnabled || runtimeAnimatorController == null) return;
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
            {
                if (clip.name != name) continue;
                m_Clip = clip;
                m_ClipTime = 0f;
                m_NextEvent = 0;
                Engine.PlayingAnimators.Add(this);
                return;
            }
        }

        public void ResetTrigger(string name) { }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { float w; return m_LayerWeights.TryGetValue(layerIndex, out w) ? w : 0f; }

        public void StopPlayback() { m_Clip = null; }

        internal void Stop() { m_Clip = null; }

        // Advances the clip and sends the events that are due; false once there is nothing left to play.
        internal bool Advance(float deltaTime)
        {
            if (m_Clip == null || m_Destroyed) return false;
            if (!isActiveAndEnabled) return true;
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
