// Stand-in for the Unity engine: GUILayout (immediate-mode GUI; nothing is drawn or clicked headless).
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();

        // No pointer ever reaches an immediate-mode button here.
        public static bool Button(string text, params GUILayoutOption[] options) => false;
    }
}
