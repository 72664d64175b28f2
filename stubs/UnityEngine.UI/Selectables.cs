// Stand-in for the widgets of UnityEngine.UI (Unity UI package): Selectable, Button, Toggle,
// ToggleGroup and Slider. They hold their state and raise their events as Unity's do when
// the player (the start's click/toggle commands) or the code acts on them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }
    }

    public class Button : Selectable
    {
        private readonly UnityEvent _onClick = new UnityEvent();

        public UnityEvent onClick => _onClick;
    }

    public class Toggle : Selectable
    {
        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        private readonly UnityEvent<bool> _onValueChanged = new UnityEvent<bool>();

        public UnityEvent<bool> onValueChanged => _onValueChanged;

        /// <summary>Setting it raises onValueChanged when the value changes.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        /// <summary>Joining a group while on switches the group's other toggles off.</summary>
        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group?.Unregister(this);
                m_Group = value;
                if (value == null || !isActiveAndEnabled) return;
                value.Register(this);
                if (m_IsOn && value.isActiveAndEnabled) value.NotifyToggleOn(this, true);
            }
        }

        private void OnEnable() => m_Group?.Register(this);
        private void OnDisable() => m_Group?.Unregister(this);

        /// <summary>In an active group, turning on switches the others off (raising their
        /// events when this one raises its own), and a group that does not allow switching
        /// off keeps its last toggle on.</summary>
        private void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            bool grouped = m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled;
            if (grouped && !value && !m_Group.m_AllowSwitchOff && !m_Group.AnyOtherOn(this)) return;
            m_IsOn = value;
            if (grouped && value) m_Group.NotifyToggleOn(this, notify);
            if (notify) _onValueChanged.Invoke(m_IsOn);
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField] internal bool m_AllowSwitchOff;
        private readonly List<Toggle> _toggles = new List<Toggle>();

        internal void Register(Toggle toggle)
        {
            if (!_toggles.Contains(toggle)) _toggles.Add(toggle);
        }

        internal void Unregister(Toggle toggle) => _toggles.Remove(toggle);

        internal bool AnyOtherOn(Toggle toggle) => _toggles.Any(t => t != toggle && t.isOn);

        internal void NotifyToggleOn(Toggle toggle, bool notify)
        {
            foreach (var other in _toggles.ToList())
            {
                if (other == toggle) continue;
                if (notify) other.isOn = false;
                else other.SetIsOnWithoutNotify(false);
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public float minValue => m_MinValue;

        public float maxValue
        {
            get => m_MaxValue;
            set { m_MaxValue = value; this.value = m_Value; }
        }

        /// <summary>Kept between minValue and maxValue.</summary>
        public float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
        }
    }
}
