// Part of the stand-in for the Unity engine (UnityEngine), written for this project: particle systems simulate
// nothing; they keep their settings, their play state and the particles the code emits, reads and writes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public struct ParticleSystemMinMaxCurve
    {
        public float constant { get; set; }
        public float constantMin { get; set; }
        public float constantMax { get; set; }
        public ParticleSystemMinMaxCurve(float constant) { this.constant = constant; constantMin = constantMax = constant; }
        public static implicit operator ParticleSystemMinMaxCurve(float constant) { return new ParticleSystemMinMaxCurve(constant); }
    }
    public struct ParticleSystemMinMaxGradient
    {
        public Color color { get; set; }
        public ParticleSystemMinMaxGradient(Color color) { this.color = color; }
        public static implicit operator ParticleSystemMinMaxGradient(Color color) { return new ParticleSystemMinMaxGradient(color); }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class ParticleSystem : Component
    {
        readonly List<Particle> m_Particles = new List<Particle>();
        bool m_Playing, m_Paused;
        internal float m_Rate = 10f, m_Duration = 5f, m_Lifetime = 5f, m_Speed = 5f, m_Size = 1f, m_Rotation, m_Gravity, m_Sim = 1f;
        internal bool m_Loop = true, m_Emit = true, m_PlayOnAwake = true;
        internal Color m_Color = Color.white;
        internal int m_Max = 1000;
        internal ParticleSystemSimulationSpace m_Space;

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float rotation { get; set; }
            public float angularVelocity { get; set; }
            public float startSize { get; set; }
            public float size { get { return startSize; } set { startSize = value; } }
            public Color32 startColor { get; set; }
            public Color32 color { get { return startColor; } set { startColor = value; } }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
        }
        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startSize { get; set; }
            public float startLifetime { get; set; }
            public Color32 startColor { get; set; }
        }
        public struct MainModule
        {
            internal ParticleSystem s;
            public float duration { get { return s.m_Duration; } set { s.m_Duration = value; } }
            public bool loop { get { return s.m_Loop; } set { s.m_Loop = value; } }
            public ParticleSystemMinMaxCurve startLifetime { get { return s.m_Lifetime; } set { s.m_Lifetime = value.constant; } }
            public ParticleSystemMinMaxCurve startSpeed { get { return s.m_Speed; } set { s.m_Speed = value.constant; } }
            public ParticleSystemMinMaxCurve startSize { get { return s.m_Size; } set { s.m_Size = value.constant; } }
            public ParticleSystemMinMaxCurve startRotation { get { return s.m_Rotation; } set { s.m_Rotation = value.constant; } }
            public ParticleSystemMinMaxCurve gravityModifier { get { return s.m_Gravity; } set { s.m_Gravity = value.constant; } }
            public ParticleSystemMinMaxGradient startColor { get { return s.m_Color; } set { s.m_Color = value.color; } }
            public int maxParticles { get { return s.m_Max; } set { s.m_Max = value; } }
            public bool playOnAwake { get { return s.m_PlayOnAwake; } set { s.m_PlayOnAwake = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return s.m_Space; } set { s.m_Space = value; } }
        }
        public struct EmissionModule
        {
            internal ParticleSystem s;
            public bool enabled { get { return s.m_Emit; } set { s.m_Emit = value; } }
            public ParticleSystemMinMaxCurve rate { get { return s.m_Rate; } set { s.m_Rate = value.constant; } }
        }
        public MainModule main { get { return new MainModule { s = this }; } }
        public EmissionModule emission { get { return new EmissionModule { s = this }; } }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public int particleCount { get { return m_Particles.Count; } }
        public float time { get; set; }
        [Obsolete] public bool enableEmission { get { return m_Emit; } set { m_Emit = value; } }
        [Obsolete] public float emissionRate { get { return m_Rate; } set { m_Rate = value; } }
        [Obsolete] public Color startColor { get { return m_Color; } set { m_Color = value; } }
        [Obsolete] public float startSize { get { return m_Size; } set { m_Size = value; } }
        [Obsolete] public float startSpeed { get { return m_Speed; } set { m_Speed = value; } }
        [Obsolete] public float startLifetime { get { return m_Lifetime; } set { m_Lifetime = value; } }
        [Obsolete] public float startRotation { get { return m_Rotation; } set { m_Rotation = value; } }
        [Obsolete] public float gravityModifier { get { return m_Gravity; } set { m_Gravity = value; } }
        [Obsolete] public int maxParticles { get { return m_Max; } set { m_Max = value; } }
        [Obsolete] public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        [Obsolete] public float duration { get { return m_Duration; } }
        [Obsolete] public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        [Obsolete] public ParticleSystemSimulationSpace simulationSpace { get { return m_Space; } set { m_Space = value; } }

        internal override void OnWake() { if (m_PlayOnAwake) m_Playing = true; }
        IEnumerable<ParticleSystem> Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_Playing = true; p.m_Paused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_Playing = false; p.m_Paused = false; } }
        public void Stop(bool withChildren, ParticleSystemStopBehavior behavior) { Stop(withChildren); if (behavior == ParticleSystemStopBehavior.StopEmittingAndClear) Clear(withChildren); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) if (p.m_Playing) p.m_Paused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.m_Particles.Clear(); }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) if (p.m_Playing || p.m_Particles.Count > 0) return true; return false; }
        public void Emit(int count)
        {
            Vector3 at = m_Space == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero;
            for (int i = 0; i < count && m_Particles.Count < m_Max; i++)
                m_Particles.Add(new Particle { position = at, startSize = m_Size, startColor = m_Color, remainingLifetime = m_Lifetime, startLifetime = m_Lifetime });
        }
        public void Emit(EmitParams p, int count)
        {
            for (int i = 0; i < count && m_Particles.Count < m_Max; i++)
                m_Particles.Add(new Particle { position = p.position, velocity = p.velocity, startSize = p.startSize, startColor = p.startColor, remainingLifetime = p.startLifetime, startLifetime = p.startLifetime });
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
        public Vector3 velocity { get; set; }
        public float energy { get; set; }
        public float startEnergy { get; set; }
        public float size { get; set; }
        public float rotation { get; set; }
        public float angularVelocity { get; set; }
        public Color color { get; set; }
    }

    public class ParticleEmitter : Component
    {
        Particle[] m_Particles = new Particle[0];
        public bool emit { get; set; } = true;
        public bool enabled { get; set; } = true;
        public float maxSize { get; set; } = 0.1f;
        public float maxEnergy { get; set; } = 3f;
        public int particleCount { get { return m_Particles.Length; } }
        public Particle[] particles { get { return (Particle[])m_Particles.Clone(); } set { m_Particles = (Particle[])value.Clone(); } }
        public void Emit() { Emit(1); }
        public void Emit(int count)
        {
            List<Particle> l = new List<Particle>(m_Particles);
            for (int i = 0; i < count; i++) l.Add(new Particle { position = transform.position, energy = maxEnergy, startEnergy = maxEnergy, size = maxSize, color = Color.white });
            m_Particles = l.ToArray();
        }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
        {
            List<Particle> l = new List<Particle>(m_Particles);
            l.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy, color = color });
            m_Particles = l.ToArray();
        }
        public void Simulate(float deltaTime) { }
    }
}
