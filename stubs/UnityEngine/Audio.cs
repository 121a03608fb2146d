// Part of the stand-in for the Unity engine (UnityEngine), written for this project: audio plays nothing; an
// AudioSource keeps its state and is playing until its clip's length of simulated time has passed (unless looping).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        public float length { get; private set; } = 1f;
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        float m_StartTime = -1f, m_PausedAt = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        float Length { get { return clip != null ? clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f) : 0f; } }
        public bool isPlaying
        {
            get { return m_StartTime >= 0f && m_PausedAt < 0f && clip != null && Time.time >= m_StartTime && (loop || Time.time - m_StartTime < Length); }
        }
        public void Play() { m_StartTime = Time.time; m_PausedAt = -1f; }
        public void PlayDelayed(float delay) { m_StartTime = Time.time + delay; m_PausedAt = -1f; }
        public void Stop() { m_StartTime = -1f; m_PausedAt = -1f; }
        public void Pause() { if (isPlaying) m_PausedAt = Time.time; }
        internal override void OnWake() { if (playOnAwake && clip != null) Play(); }
    }
}
