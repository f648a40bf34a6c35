// Stand-in for the Unity engine: Material and Shader (part of stubs/UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps its shader and its named properties (colours, floats, vectors, textures, texture offsets).
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        internal Renderer owner;   // the renderer this material is the instance of, if any

        // Blank placeholder material (Resources' stand-in art, a renderer's default): like the game's art
        // materials it has a (blank) main texture.
        public Material() { mainTexture = new Texture2D(2, 2); }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            name = source.name;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => colors.TryGetValue("_Color", out Color c) ? c : Color.white;
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => textures.TryGetValue("_MainTex", out Texture t) ? t : null;
            set => SetTexture("_MainTex", value);
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        public Shader() { }

        // Every shader name is known to the stand-in: the same Shader object, named so, for each name.
        public static Shader Find(string name)
        {
            // An unknown name makes a new shader here, where Unity's Shader.Find gives null for a
            // shader it cannot find.
            if (!found.TryGetValue(name, out Shader s) || s == null)
                found[name] = s = new Shader { name = name };
            return s;
        }
    }
}
