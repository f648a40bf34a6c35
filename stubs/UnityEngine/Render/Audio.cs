// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener (part of stubs/UnityEngine).
using System;

namespace UnityEngine
{
    // A blank clip (the stand-in has no sound data): length 0 unless made with one.
    public class AudioClip : Object
    {
        internal float seconds;

        public AudioClip() { }

        public float length => seconds;
    }

    public class AudioListener : Behaviour { }

    // Sounds nothing. A play lasts the clip's length (scaled by pitch, in real time as Unity's audio is not
    // slowed by Time.timeScale), or until Stop when looping; isPlaying is worked out from the clock when asked.
    public class AudioSource : Behaviour
    {
        float startedAt = float.NaN;   // realtimeSinceStartup at which the current play begins; NaN: stopped
        float vol = 1f;

        public AudioClip clip { get; set; }
        public float volume { get => vol; set => vol = Math.Clamp(value, 0f, 1f); }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float minDistance { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay) => startedAt = Time.realtimeSinceStartup + Math.Max(0f, delay);

        public void Stop() => startedAt = float.NaN;

        public bool isPlaying
        {
            get
            {
                if (float.IsNaN(startedAt) || clip == null || !isActiveAndEnabled) return false;
                return loop || (Time.realtimeSinceStartup - startedAt) * Math.Abs(pitch) < clip.length;
            }
        }

        // As in Unity: a source starts its clip when enabled if playOnAwake, and stops when disabled.
        void OnEnable()
        {
            Stop();
            if (playOnAwake && clip != null) Play();
        }

        void OnDisable() => Stop();
    }
}
