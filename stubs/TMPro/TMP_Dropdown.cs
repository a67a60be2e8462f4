// Stand-in for TMPro.TMP_Dropdown (TextMeshPro): option list with the chosen value and onValueChanged; submit shows the list
// (one toggle an option, the chosen one selected), choosing an item or cancel hides it and selects the dropdown again.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable, ISubmitHandler, ICancelHandler
    {
        private GameObject m_List;

        private class DropdownItem : MonoBehaviour, ICancelHandler
        {
            public TMP_Dropdown Dropdown;
            public void OnCancel(BaseEventData eventData) => Dropdown.Hide();
        }
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => Set(value); }
        public void SetValueWithoutNotify(int input) => Set(input, false);

        private void Set(int input, bool sendCallback = true)
        {
            var v = Mathf.Clamp(input, 0, Mathf.Max(0, m_Options.Count - 1));
            if (m_Value == v) return;
            m_Value = v;
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null) m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? string.Empty : string.Empty;
        }

        public bool IsExpanded => m_List != null;

        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_List != null) return;
            // Items are bare objects with no template, blocker, layout or scrolling. TextMeshPro
            // copies the dropdown's template for the list and puts a blocker behind it.
            m_List = new GameObject("Dropdown List", typeof(RectTransform));
            m_List.transform.SetParent(transform, false);
            var items = new List<Toggle>();
            for (int i = 0; i < m_Options.Count; i++)
            {
                var index = i;
                var item = new GameObject("Item " + i + ": " + m_Options[i].text, typeof(RectTransform));
                item.transform.SetParent(m_List.transform, false);
                var label = new GameObject("Item Label", typeof(RectTransform));
                label.transform.SetParent(item.transform, false);
                label.AddComponent<TextMeshProUGUI>().text = m_Options[i].text;
                item.AddComponent<DropdownItem>().Dropdown = this;
                var toggle = item.AddComponent<Toggle>();
                toggle.SetIsOnWithoutNotify(i == m_Value);
                toggle.onValueChanged.AddListener(_ => { value = index; Hide(); });
                items.Add(toggle);
            }
            for (int i = 0; i < items.Count; i++)
                items[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = i > 0 ? items[i - 1] : null, selectOnDown = i < items.Count - 1 ? items[i + 1] : null };
            if (items.Count > 0) EventSystem.current?.SetSelectedGameObject(items[Mathf.Clamp(m_Value, 0, items.Count - 1)].gameObject);
        }

        public void Hide()
        {
            if (m_List == null) return;
            // The list is removed at once, whereas TextMeshPro fades it out and destroys it after
            // the fade.
            m_List.SetActive(false);
            Destroy(m_List);
            m_List = null;
            Select();
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var o in options) m_Options.Add(new OptionData(o)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
    }
}
