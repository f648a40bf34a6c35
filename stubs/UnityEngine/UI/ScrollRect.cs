// Stand-in for the Unity engine: UnityEngine.UI ScrollRect (elastic movement with inertia, as Unity's default; part of stubs/UnityEngine).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // The view is the ScrollRect's own rect (Unity 4.6 shape) and the content is expected to be its child.
    // Pointer positions are taken as canvas units (an overlay canvas at scale 1): drag deltas move the content 1:1.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        /// <summary>
        /// Unity exposes these settings and a movement type as public properties; here they are set
        /// only by serialization, and movement is always elastic.
        /// </summary>
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private float m_Elasticity = 0.1f;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private record struct Box(float MinX, float MinY, float MaxX, float MaxY)
        {
            public float Min(int axis) => axis == 0 ? MinX : MinY;
            public float Max(int axis) => axis == 0 ? MaxX : MaxY;
            public float Size(int axis) => Max(axis) - Min(axis);
        }

        private Box m_ViewBounds, m_ContentBounds, m_PrevViewBounds, m_PrevContentBounds;
        private Vector2 m_PointerStartCursor;
        private Vector2 m_ContentStartPosition;
        private Vector2 m_PrevPosition;
        private Vector2 m_Velocity;
        private bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalizedPosition(0), GetNormalizedPosition(1)); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        private RectTransform viewRect { get { return (RectTransform)transform; } }

        private static float Ax(Vector2 v, int axis) => axis == 0 ? v.x : v.y;
        private static Vector2 With(Vector2 v, int axis, float value) => axis == 0 ? new Vector2(value, v.y) : new Vector2(v.x, value);

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        /// <summary>
        /// Unity's ScrollRect also zeroes the velocity when the pointer goes down, before a drag
        /// starts, and handles the scroll wheel; this stub does neither, so a fling still coasting
        /// is blended into the new drag's velocity.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            UpdateBounds();
            m_PointerStartCursor = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            UpdateBounds();
            Vector2 position = m_ContentStartPosition + (eventData.position - m_PointerStartCursor);
            Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
            position = position + offset;
            for (int axis = 0; axis < 2; axis++)
            {
                if (Ax(offset, axis) != 0)
                    position = With(position, axis, Ax(position, axis) - RubberDelta(Ax(offset, axis), m_ViewBounds.Size(axis)));
            }
            SetContentAnchoredPosition(position);
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            UpdateBounds();
            float deltaTime = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    float speed = Ax(m_Velocity, axis);
                    if (Ax(offset, axis) != 0)
                    {
                        float p = Ax(position, axis);
                        position = With(position, axis, SmoothDamp(p, p + Ax(offset, axis), ref speed, m_Elasticity, deltaTime));
                    }
                    else if (m_Inertia)
                    {
                        speed *= Mathf.Pow(m_DecelerationRate, deltaTime);
                        if (Mathf.Abs(speed) < 1) speed = 0;
                        position = With(position, axis, Ax(position, axis) + speed * deltaTime);
                    }
                    else speed = 0;
                    m_Velocity = With(m_Velocity, axis, speed);
                }
                if (m_Velocity != Vector2.zero)
                    SetContentAnchoredPosition(position);
            }
            if (m_Dragging && m_Inertia && deltaTime > 0)
            {
                Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) * (1f / deltaTime);
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10);
            }
            if (m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || m_Content.anchoredPosition != m_PrevPosition)
            {
                m_OnValueChanged.Invoke(normalizedPosition);
                UpdatePrevData();
            }
        }

        private void UpdatePrevData()
        {
            m_PrevPosition = m_Content == null ? Vector2.zero : m_Content.anchoredPosition;
            m_PrevViewBounds = m_ViewBounds;
            m_PrevContentBounds = m_ContentBounds;
        }

        private void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 current = m_Content.anchoredPosition;
            if (!m_Horizontal) position = With(position, 0, current.x);
            if (!m_Vertical) position = With(position, 1, current.y);
            if (position != current)
            {
                m_Content.anchoredPosition = position;
                UpdateBounds();
            }
        }

        private float GetNormalizedPosition(int axis)
        {
            UpdateBounds();
            if (m_ContentBounds.Size(axis) <= m_ViewBounds.Size(axis))
                return m_ViewBounds.Min(axis) > m_ContentBounds.Min(axis) ? 1 : 0;
            return (m_ViewBounds.Min(axis) - m_ContentBounds.Min(axis)) / (m_ContentBounds.Size(axis) - m_ViewBounds.Size(axis));
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            UpdateBounds();
            float hiddenLength = m_ContentBounds.Size(axis) - m_ViewBounds.Size(axis);
            float contentBoundsMinPosition = m_ViewBounds.Min(axis) - value * hiddenLength;
            float shift = contentBoundsMinPosition - m_ContentBounds.Min(axis);
            if (Mathf.Abs(shift) > 0.01f)
            {
                Vector2 p = m_Content.anchoredPosition;
                m_Content.anchoredPosition = With(p, axis, Ax(p, axis) + shift);
                m_Velocity = With(m_Velocity, axis, 0);
                UpdateBounds();
            }
        }

        // View bounds: the view's own rect. Content bounds: the content's rect placed by its anchors, pivot and
        // anchoredPosition inside its parent's rect; content smaller than the view counts as view-sized (as Unity).
        private void UpdateBounds()
        {
            Rect vr = viewRect.rect;
            m_ViewBounds = new Box(vr.xMin, vr.yMin, vr.xMax, vr.yMax);
            if (m_Content == null) { m_ContentBounds = default; return; }
            // Unity measures the content from its world corners in the view's local space, so
            // rotation and the scale of parents between view and content count; here only the
            // content's own scale and its parent's rect do.
            Rect pr = m_Content.parent is RectTransform parent ? parent.rect : vr;
            Rect cr = m_Content.rect;
            Vector3 scale = m_Content.localScale;
            float[] min = new float[2], max = new float[2];
            for (int axis = 0; axis < 2; axis++)
            {
                float aMin = Ax(m_Content.anchorMin, axis), aMax = Ax(m_Content.anchorMax, axis), pivot = Ax(m_Content.pivot, axis);
                float pMin = axis == 0 ? pr.xMin : pr.yMin, pSize = axis == 0 ? pr.width : pr.height;
                float s = axis == 0 ? scale.x : scale.y;
                float pivotPos = pMin + (aMin + (aMax - aMin) * pivot) * pSize + Ax(m_Content.anchoredPosition, axis);
                min[axis] = pivotPos + (axis == 0 ? cr.xMin : cr.yMin) * s;
                max[axis] = pivotPos + (axis == 0 ? cr.xMax : cr.yMax) * s;
                float excess = m_ViewBounds.Size(axis) - (max[axis] - min[axis]);
                if (excess > 0)
                {
                    float center = (min[axis] + max[axis]) / 2 - excess * (pivot - 0.5f);
                    min[axis] = center - m_ViewBounds.Size(axis) / 2;
                    max[axis] = center + m_ViewBounds.Size(axis) / 2;
                }
            }
            m_ContentBounds = new Box(min[0], min[1], max[0], max[1]);
        }

        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_Horizontal)
            {
                float min = m_ContentBounds.MinX + delta.x, max = m_ContentBounds.MaxX + delta.x;
                if (min > m_ViewBounds.MinX) offset.x = m_ViewBounds.MinX - min;
                else if (max < m_ViewBounds.MaxX) offset.x = m_ViewBounds.MaxX - max;
            }
            if (m_Vertical)
            {
                float min = m_ContentBounds.MinY + delta.y, max = m_ContentBounds.MaxY + delta.y;
                if (max < m_ViewBounds.MaxY) offset.y = m_ViewBounds.MaxY - max;
                else if (min > m_ViewBounds.MinY) offset.y = m_ViewBounds.MinY - min;
            }
            return offset;
        }

        private static float RubberDelta(float overStretching, float viewSize)
        {
            return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Math.Sign(overStretching);
        }

        // Unity's Mathf.SmoothDamp with no speed limit.
        private static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float deltaTime)
        {
            smoothTime = Mathf.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float originalTo = target;
            target = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (originalTo - current > 0f == output > originalTo)
            {
                output = originalTo;
                // Where deltaTime is 0 this gives 0; Unity's Mathf.SmoothDamp divides by deltaTime
                // here without that check.
                currentVelocity = deltaTime > 0 ? (output - originalTo) / deltaTime : 0;
            }
            return output;
        }
    }
}
