// Stand-in for the Unity engine: UnityEngine.EventSystems UIBehaviour, EventSystem and the event data classes (part of stubs/UnityEngine).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        // As a script in Unity: active once its OnEnable has run (not while a parent's Awake runs first).
        public virtual bool IsActive() { return isActiveAndEnabled && m_EnableCalled; }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        // The pointers' last event data by pointer id; the host that sends pointer events through
        // ExecuteEvents plays the input module's part.
        private readonly Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        // The most recently enabled event system that is still enabled.
        public static EventSystem current
        {
            get
            {
                for (int i = s_EventSystems.Count - 1; i >= 0; i--)
                    if (s_EventSystems[i] != null) return s_EventSystems[i];
                return null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Remove(this);
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return m_PointerData.TryGetValue(pointerId, out PointerEventData data) && data.pointerEnter != null;
        }

        internal void RecordPointer(PointerEventData data) { m_PointerData[data.pointerId] = data; }
    }

    public class BaseEventData
    {
        internal readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; } = -1;
        public InputButton button { get; set; } = InputButton.Left;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public int clickCount { get; set; }
        public bool dragging { get; set; }

        // The camera of the raycaster that hit the pressed object; there are no raycasters here, which in Unity
        // means a screen-space-overlay canvas (no camera).
        public Camera pressEventCamera { get { return null; } }
    }
}
