/*
 * Displays one quest row from its item model and forwards the selectable's select, deselect and
 * submit callbacks as events. It keeps selection in a flag, so the track-toggle input only acts on
 * the row that has focus. BindViews and UnbindViews add and remove the input handler, so every row
 * listens to the same action and each checks its own flag. After ClearContent the model is null,
 * so a later select raises OnSelect with null args and the toggle does nothing.
 */
using System;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TalviNex.UI.Quest.ViewModels
{
    /// <summary>
    /// One quest row under a chapter: numbering and title. Its selectable's select, deselect and submit (wired
    /// to the QuestSubItem_* methods) are raised as events; the track input, while selected, toggles whether the
    /// quest is tracked on the HUD.
    /// </summary>
    public class QuestSubListContainerItemUIViewModel : ListContainerItemUIViewModel<QuestSubListContainerItemModel>
    {
        [SerializeField] private TextMeshProUGUI _titleTextView;
        [SerializeField] private Selectable _selectable;
        [SerializeField] private GameObject _cursorView;
        [SerializeField] private InputActionReference _toggleTrackActionReference;

        private QuestSubListContainerItemModel _model;
        private bool _isSelected;

        public event Action<ItemSelectedArgs> OnSelect;
        public event Action OnDeselect;
        public event Action OnSubmit;
        public event Action OnToggle;

        protected override void BindViews()
        {
            if (_toggleTrackActionReference && _toggleTrackActionReference.action != null)
                _toggleTrackActionReference.action.performed += ToggleTrackPerformed;
        }

        protected override void UnbindViews()
        {
            if (_toggleTrackActionReference && _toggleTrackActionReference.action != null)
                _toggleTrackActionReference.action.performed -= ToggleTrackPerformed;
        }

        public override void ClearContent()
        {
            _model = null;
            _titleTextView.text = string.Empty;
            if (_cursorView)
                _cursorView.SetActive(false);
        }

        public override void SetContent(QuestSubListContainerItemModel itemModel)
        {
            _model = itemModel;
            // With no quest, the row shows the prefix alone.
            var title = itemModel.Quest ? itemModel.Quest.title.value : string.Empty;
            _titleTextView.text = $"{itemModel.Prefix}{title}";
        }

        public void Select()
        {
            // Only moves EventSystem focus; the cursor and _isSelected change when the
            // selectable's select callback reaches QuestSubItem_OnSelect.
            if (_selectable && EventSystem.current)
                EventSystem.current.SetSelectedGameObject(_selectable.gameObject);
        }

        public void QuestSubItem_OnSelect(BaseEventData eventData)
        {
            _isSelected = true;
            if (_cursorView)
                _cursorView.SetActive(true);
            // Gives null args when no content is set.
            OnSelect?.Invoke(_model?.ItemSelectedArgs);
        }

        public void QuestSubItem_OnDeselect(BaseEventData eventData)
        {
            _isSelected = false;
            if (_cursorView)
                _cursorView.SetActive(false);
            OnDeselect?.Invoke();
        }

        public void QuestSubItem_OnSubmit(BaseEventData eventData)
        {
            OnSubmit?.Invoke();
        }

        private void ToggleTrackPerformed(InputAction.CallbackContext context)
        {
            // Every row's handler runs on each press; only the selected row with a quest acts.
            if (!_isSelected || _model?.Quest == null)
                return;

            // Flips the quest's HUD flag directly, then OnToggle lets listeners refresh.
            _model.Quest.showInTrackHUD = !_model.Quest.showInTrackHUD;
            OnToggle?.Invoke();
        }
    }
}
