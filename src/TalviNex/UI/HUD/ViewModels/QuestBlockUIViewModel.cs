/*
 * Drives one block in a tracked-quest list. It holds a quest, shows the quest's group image and a
 * category label, and turns select, submit and marker-toggle input into UnityEvents. SetContent
 * stores the quest and adds a label cloned from a template. BindViews and UnbindViews connect and
 * disconnect the selectable element's submit and select events. Submitting opens the quest page on
 * the tab matching the quest's group, passing the quest's id. Toggling the marker blocks player
 * input and collapses the block's height with a tween; when the tween completes, it posts a system
 * message, restores input and stops showing the quest in the track HUD.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Localization;
using TMPro;
using DG.Tweening;
using NaughtyAttributes;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using TalviNex.Quest;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Quest.ViewModels;
using TalviNex.UI.Quest.Views;

namespace TalviNex.UI.HUD.ViewModels
{
    public class QuestBlockUIViewModel : UIViewModel
    {
        [SerializeField] private Sprite _mainSprite; 
        [SerializeField] private LocalizedString _mainText;
        
        [SerializeField] private Sprite _npcSprite; 
        [SerializeField] private LocalizedString _npcText;
        
        [SerializeField] private Sprite _sideSprite;
        [SerializeField] private LocalizedString _sideText;
        
        [SerializeField] private Sprite _tutorialSprite;
        [SerializeField] private LocalizedString _tutorialText;
        
        [SerializeField] private Sprite _deliverySprite;
        [SerializeField] private LocalizedString _deliveryText;
        
        [SerializeField] private TextTable _questGroupTextTable;
        [SerializeField] private QuestGroupConverter _questGroupConverter;
        [SerializeField] private GameObject _questCategoryTemplate;

        [SerializeField] private UnityEvent<QuestBlockUIViewModel> _onSelect;
        [SerializeField] private UnityEvent _onSort;
        [SerializeField] private UnityEvent _onRemoveTransitionStarted;
        [SerializeField] private UnityEvent _onRemoveTransitionFinished;
        [SerializeField] private UnityEvent _onSubmit;

        [SerializeField] private float _removeTransitionDuration;
        [SerializeField] private Ease _removeTransitionEase;
        [SerializeField, Label("퀘스트 등록 해제")] private LocalizedString _questUnregisteredMessage;

        [SerializeField] private CanvasGroup _canvasGroupView;
        [SerializeField] private Image _questBlockImageView;
        [SerializeField] private SelectableUiElement _selectableUiElementView;
        public UnityEvent OnSort => _onSort;
        public UnityEvent OnRemoveTransitionStarted => _onRemoveTransitionStarted;
        public UnityEvent OnRemoveTransitionFinished => _onRemoveTransitionFinished;
        public UnityEvent OnSubmit => _onSubmit;
        public UnityEvent<QuestBlockUIViewModel> OnSelect => _onSelect;
        /// <summary>
        /// Deselection is exposed straight from the selectable element's own event rather than
        /// through a field of this class.
        /// </summary>
        public UnityEvent OnDeselect => _selectableUiElementView.DeSelectEvent;
        public PixelCrushers.QuestMachine.Quest QuestInstance { get; set; }

        protected override void BindViews()
        {
            _selectableUiElementView.SubmitEvent.AddListener(SelectableElementView_OnSubmitPerformed);
            _selectableUiElementView.SelectEvent.AddListener(SelectableElementView_OnSelect);
        }

        protected override void UnbindViews()
        {
            _selectableUiElementView.SubmitEvent.RemoveListener(SelectableElementView_OnSubmitPerformed);
            _selectableUiElementView.SelectEvent.RemoveListener(SelectableElementView_OnSelect);
        }
        
        public void SetContent(PixelCrushers.QuestMachine.Quest questInstance)
        {
            QuestInstance = questInstance;
            // The converter maps the quest to a group field name, and that name drives both the
            // block image and the label text.
            var fieldName = _questGroupConverter.GetFieldName(questInstance);
            
            void AddCategoryText()
            {
                // Each call clones a new label under this block, so calling SetContent twice
                // leaves two labels.
                var categoryGo = Instantiate(_questCategoryTemplate, transform, false);
                var textCompo = categoryGo.GetComponent<TextMeshProUGUI>();

                // The template must carry a TextMeshProUGUI component, or textCompo is null here.
                textCompo.text = _questGroupConverter.GetCategoryText(fieldName);
                    
                // The clone is activated explicitly, so the template itself can stay inactive.
                categoryGo.gameObject.SetActive(true);
            }

            _questBlockImageView.sprite = _questGroupConverter.GetCategoryImage(fieldName);
            
            AddCategoryText();
        }
        
        public void OnSortPerformed(PassiveInputProcessor processor)
        {
            _onSort?.Invoke();
        }

        public void OnToggleMarkerPerformed(PassiveInputProcessor processor)
        {
            // Without a quest there is nothing to unregister, so no tween starts and input is
            // untouched.
            if (!QuestInstance)
            {
                return;
            }

            _onRemoveTransitionStarted?.Invoke();
            // Player input stays off until the collapse tween's OnComplete turns it back on.
            GameInputManager.DeactivatePlayerInput();
            
            // The content vanishes at once while the height shrinks; alpha goes back to 1 at the
            // end so the block is visible again if reused.
            _canvasGroupView.alpha = 0;
            var root = (RectTransform)transform;

            // The height tweens to 0 with the width kept. SetUpdate(true) runs the tween on
            // unscaled time, so it still completes when Time.timeScale is 0.
            root.DOSizeDelta(new Vector2(root.sizeDelta.x, 0),_removeTransitionDuration)
                .SetUpdate(true)
                .SetEase(_removeTransitionEase)
                .OnComplete(() =>
                {
                    NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default,
                        new SystemMessageFormat(_questUnregisteredMessage.GetLocalizedString()));
                    
                    GameInputManager.ActivatePlayerInput();
                    // Tracking is switched off only after the animation completes, just before the
                    // finished event fires and alpha is restored.
                    QuestInstance.showInTrackHUD = false;
                    _onRemoveTransitionFinished?.Invoke();
                    _canvasGroupView.alpha = 1f;
                });
        }

        private void SelectableElementView_OnSelect()
        {
            _onSelect?.Invoke(this);
        }

        private void SelectableElementView_OnSubmitPerformed()
        {
            // This overload takes the group's value, whereas SetContent passes the whole quest.
            var fieldName = _questGroupConverter.GetFieldName(QuestInstance.group.value);
            
            // Group names containing "Main" or "Tutorial" open the Main page and "People" opens
            // the NPC page; anything else opens Side.
            ConsolidateQuestPageUIViewModel.CategoryPageType page = fieldName switch
            {
                string category when category.Contains("Main") || category.Contains("Tutorial") => ConsolidateQuestPageUIViewModel.CategoryPageType.Main,
                string category when category.Contains("People") => ConsolidateQuestPageUIViewModel.CategoryPageType.People,
                _ => ConsolidateQuestPageUIViewModel.CategoryPageType.Side,
            };
            
            // The quest page view model is reached through the "DefaultUI" root and its
            // QuestPageUIView. It is then given the chosen tab and this quest's id.
            UIManager.GetRootUI("DefaultUI").GetUIController<QuestPageUIView>().GetComponent<QuestPageUIViewModel>()
                .SetCurrentPage(page, QuestInstance.id.value);

            // The submit event fires only after the page switch has been requested.
            _onSubmit?.Invoke();
        }
    }
}
