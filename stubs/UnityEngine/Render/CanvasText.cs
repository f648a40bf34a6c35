// Stand-in for the Unity engine: Canvas, text-layout types and TextAsset (part of stubs/UnityEngine).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
    }

    // Interface of uGUI's Image (nothing in the game calls through it).
    public interface ICanvasRaycastFilter { }

    public struct TextGenerationSettings
    {
        public bool richText;
    }

    // Lays out no glyphs here; the game only holds one.
    public sealed class TextGenerator : IDisposable
    {
        /// <summary>
        /// Frees nothing, as this stub holds no layout; Unity's TextGenerator releases its native
        /// layout data here.
        /// </summary>
        public void Dispose() { }
    }

    public class Gradient { }

    public class TextAsset : Object
    {
        readonly byte[] data;
        string decoded;

        public TextAsset() : this(string.Empty) { }

        public TextAsset(string text)
        {
            decoded = text ?? string.Empty;
            data = Encoding.UTF8.GetBytes(decoded);
        }

        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }

        // The bytes decoded as UTF-8 (or as the byte-order mark says).
        public string text
        {
            get
            {
                if (decoded == null)
                    using (var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) decoded = r.ReadToEnd();
                return decoded;
            }
        }

        public byte[] bytes => (byte[])data.Clone();
    }
}
