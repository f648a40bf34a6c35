// Stand-in for the Unity engine: UnityEngine.UI Selectable, Button, Toggle, ToggleGroup, Slider and InputField (part of stubs/UnityEngine).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's ColorBlock also holds the normal, highlighted and pressed colours and a colour
    /// multiplier; only the disabled colour and fade time are kept here.
    /// </summary>
    [Serializable]
    public struct ColorBlock
    {
        public Color disabledColor { get; set; }
        public float fadeDuration { get; set; }

        internal static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f), fadeDuration = 0.1f }; }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private bool m_Interactable = true;

        private SelectionState m_CurrentSelectionState;
        private bool isPointerInside;
        private bool isPointerDown;

        public ColorBlock colors { get { return m_Colors; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                OnSetProperty();
            }
        }

        protected SelectionState currentSelectionState { get { return m_CurrentSelectionState; } }

        /// <summary>
        /// Unity also reports false when an enclosing CanvasGroup blocks interaction; only the
        /// component's own flag counts here.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_CurrentSelectionState = SelectionState.Normal;
            InternalEvaluateAndTransitionToSelectionState(true);
        }

        protected override void OnDisable()
        {
            isPointerInside = false;
            isPointerDown = false;
            m_CurrentSelectionState = SelectionState.Normal;
            DoStateTransition(m_CurrentSelectionState, true);
            base.OnDisable();
        }

        // In Unity this tints/swaps the target graphic through its CanvasRenderer; nothing is rendered here.
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        private void OnSetProperty() { InternalEvaluateAndTransitionToSelectionState(false); }

        private void EvaluateAndTransitionToSelectionState()
        {
            if (!IsActive()) return;
            m_CurrentSelectionState = isPointerInside && isPointerDown ? SelectionState.Pressed
                : isPointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            InternalEvaluateAndTransitionToSelectionState(false);
        }

        private void InternalEvaluateAndTransitionToSelectionState(bool instant)
        {
            SelectionState state = m_CurrentSelectionState;
            if (IsActive() && !IsInteractable()) state = SelectionState.Disabled;
            DoStateTransition(state, instant);
        }

        /// <summary>
        /// Unity's Selectable also makes itself the event system's selected object on a left press
        /// when interactable; nothing is selected here.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            EvaluateAndTransitionToSelectionState();
        }
    }

    /// <summary>
    /// Unity's Button also fires onClick on a submit event while selected; here only a left pointer
    /// click does.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        public bool isOn { get { return m_IsOn; } set { Set(value); } }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            ToggleGroup oldGroup = m_Group;
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && newGroup != oldGroup && isOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        private void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                // A group that does not allow switching off keeps one toggle on.
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            // Unity fades the toggle's checkmark graphic here before raising the event; this stub
            // has no graphic.
            onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        public void NotifyToggleOn(Toggle toggle)
        {
            if (toggle == null || !m_Toggles.Contains(toggle))
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", new object[] { toggle, this }));
            for (int i = 0; i < m_Toggles.Count; i++)
            {
                if (m_Toggles[i] == toggle) continue;
                m_Toggles[i].isOn = false;
            }
        }

        public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }

        public bool AnyTogglesOn() { return m_Toggles.Find(x => x.isOn) != null; }
    }

    /// <summary>
    /// Unity's Slider changes value on pointer press, drag and arrow keys; here only code changes
    /// it.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_FillRect;
        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; UpdateVisuals(); } }
        /// <summary>
        /// Unity redraws the fill after a range change even when the clamped value stays put; Set
        /// returns early then, so the fill is not redrawn here.
        /// </summary>
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Value = ClampValue(m_Value);
            UpdateVisuals();
        }

        public virtual float value
        {
            get { return wholeNumbers ? (float)Math.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        private float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            return wholeNumbers ? (float)Math.Round(v) : v;
        }

        private void Set(float input)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            UpdateVisuals();
            m_OnValueChanged.Invoke(newValue);
        }

        // Left-to-right fill: the fill rect spans its container up to the normalized value.
        private void UpdateVisuals()
        {
            if (m_FillRect == null) return;
            float normalized = minValue == maxValue ? 0f : Mathf.Clamp((value - minValue) / (maxValue - minValue), 0f, 1f);
            m_FillRect.anchorMin = Vector2.zero;
            m_FillRect.anchorMax = new Vector2(normalized, 1f);
        }
    }

    /// <summary>
    /// Unity's InputField takes keyboard editing and raises value-changed and end-edit events; here
    /// only the setter changes text, silently.
    /// </summary>
    public class InputField : Selectable
    {
        [SerializeField] private Text m_TextComponent;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] protected string m_Text = string.Empty;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                value = (value ?? string.Empty).Replace("\0", string.Empty);
                m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
                if (m_TextComponent != null) m_TextComponent.text = m_Text;
            }
        }
    }
}
