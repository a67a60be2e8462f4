/*
 * List item for the title menu. Each item holds one TitleMenuListContainerItemData, which pairs an
 * ITitleMenuAction with its index. SetContent fills in the localized name. The event-system
 * select, deselect and submit handlers all route through PlayByState, which shows or hides the
 * cursor, fades the item in, or starts the end effect. On submit, the effect blocks input, plays
 * the cursor's submit animation and colour change, restores input, then runs the action's
 * ExitCallback on this item's coroutine before resetting its look.
 */
using System;
using System.Collections;
using DG.Tweening;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.Title.ViewModels
{
    public class TitleMenuListContainerItemUIViewModel : ListContainerItemUIViewModel<TitleMenuListContainerItemData>, ISelectHandler, 
        IDeselectHandler, ISubmitHandler
    {
        [SerializeField] float _onShowItemTime = 0.5f;
        [SerializeField] Color _defaultTextColor = Color.white;
        [SerializeField] Color _onSubmittedColor = Color.white;
        [SerializeField] float _changeColorTime = 0.5f;
        
        public int Index => _index;
        int _index;
        
        public string MenuName
        {
            get => _menuName;
            set
            {
                _menuName = value;
                
                _menuNameTextView.text = _menuName;
            }
        }
        string _menuName;
        
        public TitleMenuListContainerItemData Data => _data;
        TitleMenuListContainerItemData _data;
        public event Action<TitleMenuListContainerItemUIViewModel> OnSelectItem; 
            
        [FormerlySerializedAs("_indexLabelView")]
        [SerializeField] private TextMeshProUGUI _menuNameTextView;
        [FormerlySerializedAs("_itemGameObject")]
        [SerializeField] private GameObject _containerView;
        [SerializeField] CanvasGroup _itemObjectCanvasGroup;
        [SerializeField] Animator _cursorAnimator;

        Coroutine _endEffectCoroutine;
        Selectable _selectable;
        Tween _showCursorTween;
        
        const string SUBMIT_CURSOR_ANIMATION_NAME = "Submit";

        #region Init
        
        /// <summary>
        /// The item starts hidden, with the cursor off, the default text colour and alpha 0; the
        /// Show state's fade is what makes it appear. A Selectable is expected on the same object.
        /// </summary>
        private void Awake()
        {
            _selectable = GetComponent<Selectable>();
            
            _cursorAnimator.gameObject.SetActive(false);
            _menuNameTextView.color = _defaultTextColor;
            _itemObjectCanvasGroup.alpha = 0f;
        }

        public override void ClearContent()
        {
            _menuNameTextView.text = "N/A";
        }

        public override void SetContent(TitleMenuListContainerItemData itemModel)
        {
            _data = itemModel;
            _index = itemModel.Index;
            // The localized string is read only once, here; later locale changes are not picked up
            // by this code.
            MenuName = itemModel.TitleMenuAction.MenuName.GetLocalizedString();
            _containerView.SetActive(true);
        }

        public void PlayByState(MenuItemState state)
        {
            switch (state)
            {
                case MenuItemState.Idle:
                    break;
                case MenuItemState.Show:
                    // An inactive action deactivates the whole item object, which also takes it
                    // out of UI navigation. The fade below still starts, but it is not seen.
                    if (_data.TitleMenuAction.IsActive == false)
                    {
                        gameObject.SetActive(false);
                    }
                    
                    _itemObjectCanvasGroup.DOFade(1f, _onShowItemTime)
                        ;
                    break;
                case MenuItemState.Hide:
                    break;
                case MenuItemState.Select:
                    _cursorAnimator.gameObject.SetActive(true);
                    break;
                case MenuItemState.Deselect:
                    _showCursorTween?.Kill(false);
                    _cursorAnimator.gameObject.SetActive(false);
                    // Deselect also resets the text colour, undoing the submitted colour if focus
                    // leaves while the effect is running.
                    _menuNameTextView.color = _defaultTextColor;
                    break;
                case MenuItemState.Submit:
                    // A non-null coroutine means a submit is already in progress, so further
                    // submits are ignored until it finishes.
                    if (_endEffectCoroutine == null)
                    {
                        _endEffectCoroutine = StartCoroutine(EndEffectCoroutine());
                    }
                    break;
                default:
                    break;
            }
        }
        
        public void OnSelect(BaseEventData eventData)
        {
            PlayByState(MenuItemState.Select);
            // Listeners are told which item took focus after its cursor has been shown.
            OnSelectItem?.Invoke(this);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            PlayByState(MenuItemState.Deselect);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            PlayByState(MenuItemState.Submit);
        }

        /// <summary>
        /// Gives this item event-system focus, which in turn raises OnSelect.
        /// </summary>
        public void Select()
        {
            _selectable.Select();
        }
        
        IEnumerator EndEffectCoroutine()
        {
            GameInputManager.DeactivatePlayerInput();
            _cursorAnimator.Play(SUBMIT_CURSOR_ANIMATION_NAME);
            yield return _menuNameTextView.DOColor(_onSubmittedColor, _changeColorTime).WaitForCompletion();
            // Input comes back before ExitCallback runs; actions that need it blocked turn it off
            // again themselves.
            GameInputManager.ActivatePlayerInput();
            yield return _data.TitleMenuAction.ExitCallback();
            // This runs only after ExitCallback has finished, so the cursor and colour keep the
            // submitted look during the action's fade.
            _cursorAnimator.gameObject.SetActive(false);
            _menuNameTextView.color = _defaultTextColor;
            _endEffectCoroutine = null;
        }
        
        public enum MenuItemState
        {
            Idle,
            Show,
            Hide,
            Select,
            Deselect,
            Submit
        }
        
        #endregion
        
        #region Bind

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }

        #endregion
    }

    /// <summary>
    /// Plain holder pairing an action with its position in the menu. Both properties can still be
    /// set after construction.
    /// </summary>
    public class TitleMenuListContainerItemData
    {
        public TitleMenuListContainerItemData(ITitleMenuAction titleMenuAction, int index)
        {
            Index = index;
            TitleMenuAction = titleMenuAction;
        }
        
        public int Index { get; set; }
        public ITitleMenuAction TitleMenuAction { get; set; }
    }
}
