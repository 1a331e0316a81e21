// Stand-in for Unity's ParticleSystem: nothing is simulated or drawn. Play emits the burst the scene
// gives it (burstCount particles at the system's position); the particles stay where they are put, and
// scripts read and write them with GetParticles / SetParticles.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        // Scene data: how many particles one Play emits.
        public int burstCount;

        [SerializeField] float m_RateOverTime;
        Particle[] m_Particles = new Particle[0];

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        // A handle on the system, as in Unity: setting a value on a copy changes the system.
        public struct EmissionModule
        {
            readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public MinMaxCurve rateOverTime
            {
                get { return new MinMaxCurve(m_System.m_RateOverTime); }
                set { m_System.m_RateOverTime = value.constant; }
            }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play()
        {
            var burst = new Particle[burstCount];
            for (int i = 0; i < burstCount; i++)
                burst[i].position = transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(0f, 1f), 0f);
            var all = new Particle[m_Particles.Length + burstCount];
            m_Particles.CopyTo(all, 0);
            burst.CopyTo(all, m_Particles.Length);
            m_Particles = all;
        }

        // Play emits its whole burst at once, so there is nothing to stop.
        public void Stop() { }
        public void Clear() { m_Particles = new Particle[0]; }

        public int GetParticles(Particle[] particles)
        {
            int count = System.Math.Min(particles.Length, m_Particles.Length);
            System.Array.Copy(m_Particles, particles, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles = new Particle[System.Math.Min(size, particles.Length)];
            System.Array.Copy(particles, m_Particles, m_Particles.Length);
        }
    }
}
