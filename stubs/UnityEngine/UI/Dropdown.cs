// Stand-in for UnityEngine.UI.Dropdown (Unity engine, not rebuilt): the list of options and the chosen
// index, kept inside the list and raising onValueChanged when it changes; its caption text shows the
// chosen option. A click shows the options as a list of toggles ("Dropdown List", items named "Item N:
// text", the chosen one on); clicking one chooses it and closes the list.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            internal string text { get { return m_Text; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        [SerializeField] Text m_CaptionText;

        GameObject m_list;

        protected Dropdown() { }

        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Options.Count == 0)
                {
                    return;
                }
                int next = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (m_Value == next)
                {
                    return;
                }
                m_Value = next;
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                m_CaptionText.text = m_Options.Count > 0 ? m_Options[m_Value].text : "";
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                m_Options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable() && m_list == null)
            {
                Show();
            }
        }

        // The list under the dropdown: a toggle for each option, with its text.
        void Show()
        {
            m_list = new GameObject("Dropdown List", typeof(RectTransform));
            m_list.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                int index = i;
                GameObject item = new GameObject("Item " + i + ": " + m_Options[i].text, typeof(RectTransform));
                item.transform.SetParent(m_list.transform, false);
                Text label = new GameObject("Item Label", typeof(RectTransform)).AddComponent<Text>();
                label.transform.SetParent(item.transform, false);
                label.text = m_Options[i].text;
                Toggle toggle = item.AddComponent<Toggle>();
                toggle.isOn = i == m_Value;
                toggle.onValueChanged.AddListener(on => OnSelectItem(index));
            }
        }

        void OnSelectItem(int index)
        {
            value = index;
            Destroy(m_list);
            m_list = null;
        }
    }
}
