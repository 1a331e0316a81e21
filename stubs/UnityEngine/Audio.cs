// Stand-in for Unity's audio: silent placeholders. An AudioSource plays for its clip's length (or until
// stopped when looping); each sound started while not muted is logged as "sound: <clip>" in place of
// being heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length;

        public AudioClip(string name, float length) { this.name = name; m_Length = length; }

        public float length { get { return m_Length; } }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool mute;
        public bool loop;

        float m_StartTime = float.NegativeInfinity;
        float m_PausedAt = float.NaN;
        bool m_Playing;

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || clip == null || !float.IsNaN(m_PausedAt) || Time.unscaledTime < m_StartTime) return false;
                // A negative pitch is taken as 0.01 here, so the clip lasts 100 times its length;
                // Unity plays it backwards instead.
                return loop || Time.unscaledTime - m_StartTime < clip.length / Mathf.Max(pitch, 0.01f);
            }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            // Unity also logs a warning when a disabled source is played; this stub returns
            // silently.
            if (clip == null || !isActiveAndEnabled) return;
            m_Playing = true;
            m_PausedAt = float.NaN;
            m_StartTime = Time.unscaledTime + delay;
            if (!mute) Debug.Log("sound: " + clip.name + (delay > 0f ? " (in " + delay + " s)" : ""));
        }

        public void Pause()
        {
            if (isPlaying) m_PausedAt = Time.unscaledTime;
        }

        public void UnPause()
        {
            if (float.IsNaN(m_PausedAt)) return;
            m_StartTime += Time.unscaledTime - m_PausedAt;
            m_PausedAt = float.NaN;
        }

        public void Stop() { m_Playing = false; m_PausedAt = float.NaN; }
    }
}
