// Stand-in for UnityEngine.EventSystems.EventSystem (uGUI): tracks the selected GameObject, sends select/deselect, and lets its input module send move/submit/cancel each frame.
using System.Collections.Generic;
using UnityEngine.InputSystem.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Enabled systems share one static list whose first entry is current, and only current
    /// processes input each frame.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();
        [SerializeField] private GameObject m_FirstSelected;
        [SerializeField] private bool m_sendNavigationEvents = true;
        [SerializeField] private int m_DragThreshold = 10;
        [System.NonSerialized] private GameObject m_CurrentSelected;
        [System.NonSerialized] private bool m_SelectionGuard;
        [System.NonSerialized] private BaseInputModule m_CurrentInputModule;

        public static EventSystem current
        {
            get => m_EventSystems.Count > 0 ? m_EventSystems[0] : null;
            // Setting a system that is not in the list does nothing here, while Unity logs an
            // error.
            set
            {
                var index = m_EventSystems.IndexOf(value);
                if (index > 0) { m_EventSystems.RemoveAt(index); m_EventSystems.Insert(0, value); }
            }
        }

        public bool sendNavigationEvents { get => m_sendNavigationEvents; set => m_sendNavigationEvents = value; }
        public int pixelDragThreshold { get => m_DragThreshold; set => m_DragThreshold = value; }
        public BaseInputModule currentInputModule => m_CurrentInputModule;
        public GameObject firstSelectedGameObject { get => m_FirstSelected; set => m_FirstSelected = value; }
        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public GameObject lastSelectedGameObject => null;
        public bool isFocused => true;
        public bool alreadySelecting => m_SelectionGuard;

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected) { m_SelectionGuard = false; return; }
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;

        /// <summary>
        /// Only the first BaseInputModule component is taken, and IsModuleSupported,
        /// ShouldActivateModule, ActivateModule and DeactivateModule are never called, unlike
        /// Unity, which picks the first supported module that asks to activate.
        /// </summary>
        public void UpdateModules()
        {
            m_CurrentInputModule = GetComponent<BaseInputModule>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }

        protected override void Start()
        {
            base.Start();
            if (m_FirstSelected != null && m_CurrentSelected == null) SetSelectedGameObject(m_FirstSelected);
        }

        protected virtual void Update()
        {
            if (current != this) return;
            UpdateModules();
            if (m_CurrentSelected != null && !m_CurrentSelected) m_CurrentSelected = null;
            if (m_CurrentInputModule != null && m_CurrentInputModule.isActiveAndEnabled) m_CurrentInputModule.Process();
            else InputSystemUIInputModule.ProcessDefault(this, null);
        }

        public override string ToString() => $"<b>Selected:</b>{currentSelectedGameObject}";
    }
}
