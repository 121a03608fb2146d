// Part of the stand-in for the Unity engine (UnityEngine), written for this project: particle systems simulate
// nothing; they keep their settings, their play state and the particles the code emits, reads and writes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class ParticleSystem : Component
    {
        readonly List<Particle> m_Particles = new List<Particle>();
        bool m_Playing;
        internal float m_Rate = 10f, m_Duration = 5f, m_Lifetime = 5f, m_Size = 1f;
        internal bool m_Emit = true, m_PlayOnAwake = true;
        internal Color m_Color = Color.white;
        internal int m_Max = 1000;

        public struct Particle
        {
            public Vector3 velocity { get; set; }
            public float rotation { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public Color32 color { get { return startColor; } set { startColor = value; } }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
        }

        public int particleCount { get { return m_Particles.Count; } }
        [Obsolete] public bool enableEmission { get { return m_Emit; } set { m_Emit = value; } }
        [Obsolete] public float emissionRate { get { return m_Rate; } set { m_Rate = value; } }
        [Obsolete] public Color startColor { get { return m_Color; } set { m_Color = value; } }
        [Obsolete] public int maxParticles { get { return m_Max; } set { m_Max = value; } }
        [Obsolete] public float duration { get { return m_Duration; } }

        internal override void OnWake() { if (m_PlayOnAwake) m_Playing = true; }
        IEnumerable<ParticleSystem> Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.m_Playing = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.m_Playing = false; }
        /// <summary>
        /// Pause does nothing in this stub and the system keeps its play state, unlike Unity, where
        /// Pause stops playback while keeping the particles.
        /// </summary>
        public void Pause() { }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.m_Particles.Clear(); }
        /// <summary>
        /// Simulate ignores all of its arguments and moves no particles, unlike Unity, which
        /// advances the system by the given time.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) if (p.m_Playing || p.m_Particles.Count > 0) return true; return false; }
        public void Emit(int count)
        {
            for (int i = 0; i < count && m_Particles.Count < m_Max; i++)
                m_Particles.Add(new Particle { startSize = m_Size, startColor = m_Color, remainingLifetime = m_Lifetime, startLifetime = m_Lifetime });
        }
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++) if (particles[i].remainingLifetime > 0f) m_Particles.Add(particles[i]);
        }
    }

    // The legacy particle system.
    public struct Particle
    {
        public Vector3 position { get; set; }
        public float energy { get; set; }
        public float startEnergy { get; set; }
        public float size { get; set; }
        public Color color { get; set; }
    }

    public class ParticleEmitter : Component
    {
        Particle[] m_Particles = new Particle[0];
        public bool emit { get; set; } = true;
        public float maxSize { get; set; } = 0.1f;
        public float maxEnergy { get; set; } = 3f;
        public Particle[] particles { get { return (Particle[])m_Particles.Clone(); } set { m_Particles = (Particle[])value.Clone(); } }
        public void Emit(int count)
        {
            List<Particle> l = new List<Particle>(m_Particles);
            for (int i = 0; i < count; i++) l.Add(new Particle { position = transform.position, energy = maxEnergy, startEnergy = maxEnergy, size = maxSize, color = Color.white });
            m_Particles = l.ToArray();
        }
    }
}
