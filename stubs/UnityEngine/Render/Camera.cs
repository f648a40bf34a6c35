// Stand-in for the Unity engine: Camera, its projection and RectTransformUtility (part of stubs/UnityEngine).
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    // Draws nothing. Keeps its settings and maps points with a perspective projection from its transform
    // (looking along transform.forward) over the full screen, or over targetTexture when one is set.
    public class Camera : Behaviour
    {
        internal const float NearClip = 0.3f;

        public float farClipPlane { get; set; } = 1000f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        // The first enabled camera, on an active object, tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        int PixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int PixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        float Aspect => PixelHeight == 0 ? 1f : (float)PixelWidth / PixelHeight;
        float HalfHeightAt(float z) => z * MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float x = Vector3.Dot(d, t.right), y = Vector3.Dot(d, t.up), z = Vector3.Dot(d, t.forward);
            float h = HalfHeightAt(z);
            return new Vector3(0.5f + x / (2f * h * Aspect), 0.5f + y / (2f * h), z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float h = HalfHeightAt(position.z);
            return t.position + t.right * ((position.x - 0.5f) * 2f * h * Aspect)
                + t.up * ((position.y - 0.5f) * 2f * h) + t.forward * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / PixelWidth, position.y / PixelHeight, position.z));

        // Renders into targetTexture; the stand-in draws nothing.
        public void Render() { }

        internal void ScreenRay(Vector2 screenPoint, out Vector3 origin, out Vector3 direction)
        {
            origin = ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, NearClip));
            direction = (origin - transform.position).normalized;
        }

        internal bool Sees(Vector3 worldPoint)
        {
            Vector3 v = WorldToViewportPoint(worldPoint);
            return v.z >= NearClip && v.z <= farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        }
    }

    public static class RectTransformUtility
    {
        // Where the ray through the screen point meets the rectangle's plane; with no camera the ray runs
        // straight along +z from (x, y, -100) as in Unity (screen-space overlay canvases).
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 origin, direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
                direction = Vector3.forward;
            }
            else cam.ScreenRay(screenPoint, out origin, out direction);
            Vector3 normal = -rect.forward;
            float along = Vector3.Dot(direction, normal);
            if (MathF.Abs(along) < 1e-6f) return false;
            float enter = Vector3.Dot(rect.position - origin, normal) / along;
            if (enter <= 0f) return false;
            worldPoint = origin + direction * enter;
            return true;
        }
    }
}
