// Stand-in for the Unity engine: lights, lightmaps, render settings, projectors, particles (part of stubs/UnityEngine).
namespace UnityEngine
{
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }

    public sealed class LightmapSettings : Object
    {
        static LightmapData[] maps = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get => (LightmapData[])maps.Clone();
            set => maps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone();
        }
    }

    public sealed class RenderSettings : Object
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Material skybox { get; set; }
    }

    public sealed class Projector : Behaviour
    {
        public float farClipPlane { get; set; } = 100f;
        public float orthographicSize { get; set; } = 10f;
    }

    // Emits nothing; keeps whether it plays and its (pre-5.5) emission settings.
    public class ParticleSystem : Component
    {
        bool playing;

        public bool enableEmission { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;

        // Like Unity, Play() also plays the particle systems below this one.
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) ps.playing = true;
        }

        /// <summary>
        /// Pause and Stop leave the same state here, while in Unity a paused system keeps its
        /// particles frozen and a stopped one lets them die out.
        /// </summary>
        public void Pause()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) ps.playing = false;
        }

        // Stops emitting (there are no particles to clear).
        public void Stop() => Pause();
    }
}
