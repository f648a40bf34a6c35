// Stand-in for the Unity engine: renderers, meshes and static batching (part of stubs/UnityEngine).
using System;

namespace UnityEngine
{
    // Draws nothing; keeps its materials. Like Unity, reading material/materials gives this renderer its own
    // copies ("X (Instance)") of shared materials. A renderer that was never given materials holds one blank
    // placeholder material, as any renderer of the game's art does.
    public class Renderer : Component
    {
        Material[] slots;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;

        Material[] Slots => slots ??= new[] { new Material { name = "Default-Material", owner = this } };

        Material Own(int i)
        {
            Material m = Slots[i];
            if (m != null && !ReferenceEquals(m.owner, this))
            {
                m = new Material(m) { name = m.name + " (Instance)", owner = this };
                slots[i] = m;
            }
            return m;
        }

        public Material material
        {
            get => Slots.Length > 0 ? Own(0) : null;
            set
            {
                if (Slots.Length == 0) slots = new Material[1];
                slots[0] = value;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < Slots.Length; i++) Own(i);
                return (Material[])slots.Clone();
            }
            set => slots = value == null ? new Material[0] : (Material[])value.Clone();
        }

        // Seen by some enabled camera: the renderer's position lies inside that camera's view.
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                Vector3 p = transform.position;
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.isActiveAndEnabled && c.Sees(p)) return true;
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];
        Color[] cols = new Color[0];

        public Mesh() { }

        // Like Unity, the arrays are copied in and out.
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        public int[] triangles { get => (int[])tris.Clone(); set => tris = value == null ? new int[0] : (int[])value.Clone(); }
        public Color[] colors { get => (Color[])cols.Clone(); set => cols = value == null ? new Color[0] : (Color[])value.Clone(); }
    }

    public sealed class MeshFilter : Component
    {
        /// <summary>
        /// Reading mesh gives this same Mesh back, unlike Unity, which first copies a shared mesh
        /// into one owned by this filter.
        /// </summary>
        public Mesh mesh { get; set; }
    }

    public sealed class StaticBatchingUtility
    {
        // Static batching only changes how the GPU draws the children; there is nothing to draw here.
        public static void Combine(GameObject staticBatchRoot) { }
    }
}
