/*
 * A panel that joins a shared NavigationalUIStack. A panel initialized without a stack becomes the
 * root: it creates the stack, initializes every nested UIPanel into it and ticks it each frame
 * from Update. Open and Close guard on IsOpened, toggle the GameObject unless a subclass turns
 * that off, notify the stack and raise UnityEvents. The panel also remembers a last selection that
 * falls back to the first selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TalviNex
{
    public class UIPanel : MonoBehaviour, IRetractableUI, IUiIdentifier, INavigationalUiGroup
    {
        [SerializeField] private string _id = string.Empty;
        public string UiIdentifier => _id;
        
        public bool IsOpened { get; private set; }

        /// <summary>
        /// 내부 오브젝트를 활성화/비활성화할지 말지 결정
        /// Panel이 ON OFF 되는 경우와 Navigation UI 로 진입하는 경우가 다르기 때문
        /// </summary>
        protected virtual bool _isActivateOnOpenOrClose => true;
        
        /// <summary> Close 될 때 LastSelection을 초기화 합니다. </summary>
        [SerializeField, Tooltip("Close 될 때 LastSelection을 초기화 합니다.")] private bool _resetLastSelectionOnClose = true;

        [SerializeField, Space] private Selectable _firstSelection;
        public Selectable FirstSelection => _firstSelection;
        private Selectable _lastSelection;
        /// <summary>
        /// Falls back to FirstSelection while no last selection has been recorded, or after Close
        /// has cleared it.
        /// </summary>
        public Selectable LastSelection => _lastSelection ?? FirstSelection;

        [SerializeField, Space] private UnityEvent _onInitialized = new UnityEvent();
        [SerializeField] private UnityEvent _onOpened = new UnityEvent(), _onClosed = new UnityEvent();

        /// <summary>
        /// When set, UpdateNavigationalUiGroup restores a selection whenever the EventSystem has
        /// none.
        /// </summary>
        [SerializeField] protected bool _useSelectedObjectCheckFrequency;

        public event UnityAction OnOpened
        {
            add => _onOpened.AddListener(value);
            remove => _onOpened.RemoveListener(value);
        }
        public event UnityAction OnClosed
        {
            add => _onClosed.AddListener(value);
            remove => _onClosed.RemoveListener(value);
        }
        
        private NavigationalUIStack _navigationalUIStack;
        private bool _isRootPanel;

        public virtual void Initialize(NavigationalUIStack navUIStack, bool isActive = false)
        {
            Debug.Log($"[UIPanel] '{gameObject.name}' 초기화");
            // Registration happens before the root check, so the root is itself a member of the
            // stack it creates.
            _navigationalUIStack = navUIStack ?? new NavigationalUIStack();
            _navigationalUIStack.Register(this);
            
            if (navUIStack == null)
            {
                _isRootPanel = true;
                _navigationalUIStack.DenoteRoot(this);

                // Walks the direct children and searches each one, including inactive objects, so
                // panels at any depth join the root's stack and start inactive. Non-root panels do
                // not recurse, so each nested panel is initialized once from here.
                foreach (Transform child in transform)
                {
                    foreach (var panel in child.GetComponentsInChildren<UIPanel>(true))
                    {
                        panel.Initialize(_navigationalUIStack, false);
                    }
                }
            }
            
            _onInitialized.Invoke();
            // The active state is applied last, after listeners of the initialized event have run.
            gameObject.SetActive(isActive);
        }

        public virtual void Open()
        {
            if (IsOpened) return;

            if (_isActivateOnOpenOrClose)
            {
                gameObject.SetActive(true);
            }
            
            _navigationalUIStack.Open(this);

            _onOpened.Invoke();

            // Set only after the opened event, so listeners still read IsOpened as false. The same
            // ordering in Close leaves it true during the closed event.
            IsOpened = true;
        }

        public virtual void Close()
        {
            if (!IsOpened) return;

            if (_isActivateOnOpenOrClose)
            {
                gameObject.SetActive(false);
            }

            _navigationalUIStack.Close(this);
            
            if (_resetLastSelectionOnClose)
            {
                // Sends a deselect to the remembered selectable before forgetting it, so its
                // selected visual state is released.
                _lastSelection?.OnDeselect(new BaseEventData(EventSystem.current));
                _lastSelection = null;
            }

            _onClosed.Invoke();
            
            IsOpened = false;
        }

        public void SetFirstSelection(Selectable selectable)
        {
            _firstSelection = selectable;
        }

        public void SetLastSelection(Selectable selectable)
        {
            _lastSelection = selectable;
        }

        public void Select(Selectable selectable)
        {
            EventSystem.current.SetSelectedGameObject(selectable.gameObject);
        }

        private void Update()
        {
            if (_isRootPanel)
            {
                // Only the root advances the stack, so the stack is updated once per frame no
                // matter how many panels exist.
                _navigationalUIStack.Update(UnityEngine.Time.deltaTime);
            }
        }

        public virtual void UpdateNavigationalUiGroup(float deltaTime)
        {
            if (_useSelectedObjectCheckFrequency && EventSystem.current.currentSelectedGameObject == null)
            {
                // Reselects the remembered or first selectable; with neither set, the selection
                // stays empty.
                EventSystem.current.SetSelectedGameObject(LastSelection != null ? LastSelection.gameObject : null);
            }
        }

        public void OnAcquireNavigationFocus()
        {
            
        }

        public void OnLooseNavigationFocus()
        {
            
        }
    }
}
