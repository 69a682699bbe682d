// Stand-in for the engine's UI controls (UnityEngine.UI Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, InputField): hold their state and raise their events; no input handling of their own but a focused InputField's Return.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        [SerializeField]
        private Color m_HighlightedColor;

        public Color highlightedColor
        {
            get { return m_HighlightedColor; }
            set { m_HighlightedColor = value; }
        }
    }

    public class Selectable : UIBehaviour
    {
        // The selected control, in place of the event system's selection.
        private static Selectable s_Selected;

        [SerializeField]
        private bool m_Interactable = true;

        /// <summary>
        /// Starts as default(ColorBlock), so highlightedColor is transparent black; Unity instead
        /// starts each Selectable with ColorBlock.defaultColorBlock.
        /// </summary>
        [SerializeField]
        private ColorBlock m_Colors;

        [SerializeField]
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        // The target graphic as an Image; with none assigned, the Image on the same object, as the editor assigns it.
        public Image image
        {
            get
            {
                if (m_TargetGraphic != null)
                    return m_TargetGraphic as Image;
                return GetComponent<Image>();
            }
            set { m_TargetGraphic = value; }
        }

        public virtual void Select()
        {
            if (s_Selected == this)
                return;
            // Unlike Unity, where selection goes through the event system, the control selected
            // before gets no deselect call here.
            s_Selected = this;
            OnSelect(new BaseEventData());
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        // Whether a pointer click should act: left button (or no data), active, enabled and interactable.
        internal bool AcceptsClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
                return false;
            // Only the control's own interactable flag counts here; in Unity a parent CanvasGroup
            // with interactable off also blocks the click.
            return isActiveAndEnabled && m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get
            {
                if (m_OnClick == null)
                    m_OnClick = new ButtonClickedEvent();
                return m_OnClick;
            }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (AcceptsClick(eventData))
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;

        [SerializeField]
        private ToggleGroup m_Group;

        [SerializeField]
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        // The group the toggle is one of (set from code: a group knows the toggles set on it so).
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                    m_Group.m_Toggles.Remove(this);
                m_Group = value;
                if (m_Group != null)
                    m_Group.m_Toggles.Add(this);
            }
        }

        public ToggleEvent onValueChanged
        {
            get
            {
                if (m_OnValueChanged == null)
                    m_OnValueChanged = new ToggleEvent();
                return m_OnValueChanged;
            }
            set { m_OnValueChanged = value; }
        }

        // Setting a different value raises onValueChanged, as the engine does. In a group, a toggle turned on turns the
        // others off, and the last one on stays on unless the group allows switching off.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.m_Toggles.Exists(t => t != this && t.m_IsOn))
                    value = true;
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                if (value && m_Group != null)
                    foreach (Toggle other in m_Group.m_Toggles.ToArray())
                        if (other != this)
                            other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (AcceptsClick(eventData))
                isOn = !isOn;
        }
    }

    // The toggles of which one is on at a time.
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff;

        [NonSerialized]
        internal List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_MinValue;

        [SerializeField]
        private float m_MaxValue = 1f;

        [SerializeField]
        private bool m_WholeNumbers;

        [SerializeField]
        private float m_Value;

        [SerializeField]
        private RectTransform m_HandleRect;

        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get
            {
                if (m_OnValueChanged == null)
                    m_OnValueChanged = new SliderEvent();
                return m_OnValueChanged;
            }
            set { m_OnValueChanged = value; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value); }
        }

        // Kept between minValue and maxValue (rounded with wholeNumbers); a change raises onValueChanged.
        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public RectTransform handleRect
        {
            get { return m_HandleRect; }
            set { m_HandleRect = value; }
        }

        private void Set(float input)
        {
            float lo = Math.Min(m_MinValue, m_MaxValue);
            float hi = Math.Max(m_MinValue, m_MaxValue);
            float v = input < lo ? lo : (input > hi ? hi : input);
            if (m_WholeNumbers)
                v = (float)Math.Round(v, MidpointRounding.ToEven);
            if (m_Value == v)
                return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField]
        private float m_Value;

        [SerializeField]
        private float m_Size = 0.2f;

        // Both kept within 0..1.
        public float value
        {
            get { return m_Value; }
            // Setting it raises no event here; Unity's Scrollbar has an onValueChanged event that
            // a change invokes.
            set { m_Value = Clamp01(value); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Clamp01(value); }
        }

        private static float Clamp01(float v)
        {
            return v < 0f ? 0f : (v > 1f ? 1f : v);
        }
    }

    // Focused by a click or ActivateInputField; typing ends (onEndEdit with the text) on Return.
    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = "";

        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        [SerializeField]
        private int m_CharacterLimit;

        [NonSerialized]
        private bool m_Focused;

        // Cut to characterLimit when one is set.
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
                    v = v.Substring(0, m_CharacterLimit);
                // No value-changed event is raised on a change, unlike Unity's InputField, whose
                // onValueChanged fires when its text changes.
                m_Text = v;
            }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = value < 0 ? 0 : value;
                text = m_Text;
            }
        }

        public SubmitEvent onEndEdit
        {
            get
            {
                if (m_OnEndEdit == null)
                    m_OnEndEdit = new SubmitEvent();
                return m_OnEndEdit;
            }
            set { m_OnEndEdit = value; }
        }

        public void ActivateInputField()
        {
            m_Focused = true;
        }

        public void DeactivateInputField()
        {
            if (!m_Focused)
                return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!AcceptsClick(eventData))
                return;
            Select();
            ActivateInputField();
        }

        private void Update()
        {
            if (m_Focused && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
                DeactivateInputField();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }
    }
}
