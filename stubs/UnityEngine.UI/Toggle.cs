// Stand-in for UnityEngine.UI's Toggle: isOn raises onValueChanged when it changes; in an active ToggleGroup,
// turning one on turns the others off, and the last one on can't be turned off unless the group allows it.
// A pointer click (the host calls OnPointerClick) flips it when active, enabled and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        ToggleGroup m_Group;

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.Unregister(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.Register(this);
                    if (m_IsOn && m_Group.IsActive()) m_Group.NotifyToggleOn(this);
                }
            }
        }

        void Set(bool value)
        {
            bool grouped = m_Group != null && m_Group.IsActive() && IsActive();
            if (grouped && !value && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) value = true;
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (grouped && value) m_Group.NotifyToggleOn(this);
            onValueChanged.Invoke(value);
        }

        void OnEnable() { if (m_Group != null) m_Group.Register(this); }
        void OnDisable() { if (m_Group != null) m_Group.Unregister(this); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }
}
