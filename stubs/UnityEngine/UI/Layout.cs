// Stand-in for the Unity engine: UnityEngine.UI layout components, LayoutUtility and CanvasScaler (part of stubs/UnityEngine). They keep their settings; no automatic layout pass runs.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's LayoutGroup sizes and places its child rects and reports sizes to its parent; this
    /// one is empty, so children stay where they are put.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;

        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_PreferredWidth = -1;
        [SerializeField] private float m_PreferredHeight = -1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }

    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect) { return GetPreferredSize(rect, 0); }
        public static float GetPreferredHeight(RectTransform rect) { return GetPreferredSize(rect, 1); }

        // Unity asks the rect's layout elements: an enabled LayoutElement that sets a size (priority 1) wins over
        // an Image's sprite size (priority 0); with none of them the answer is 0. Text metrics are not modelled.
        private static float GetPreferredSize(RectTransform rect, int axis)
        {
            if (rect == null) return 0;
            LayoutElement element = rect.GetComponent<LayoutElement>();
            if (element != null && element.isActiveAndEnabled)
            {
                float v = axis == 0 ? element.preferredWidth : element.preferredHeight;
                if (v >= 0) return v;
            }
            Image image = rect.GetComponent<Image>();
            if (image != null && image.isActiveAndEnabled && image.overrideSprite != null)
            {
                Rect r = image.overrideSprite.textureRect;
                return axis == 0 ? r.width : r.height;
            }
            return 0;
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] protected float m_ScaleFactor = 1;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] protected float m_MatchWidthOrHeight = 0;

        /// <summary>
        /// Unity's CanvasScaler writes its scale factor to the Canvas each frame; here the value is
        /// only stored.
        /// </summary>
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
    }
}
