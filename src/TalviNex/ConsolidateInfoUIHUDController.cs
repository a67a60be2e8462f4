/*
 * Controls a sliding HUD panel of consolidate icons and a shared indicator that signals unseen
 * changes. Start subscribes the indicator refresh to encyclopedia, keyword, fishing, cat,
 * friendship, present and people events, plus four message-system messages, and OnDestroy removes
 * the same subscriptions. Open selects the first icon, switches to the UI.ConsolidateInformation
 * action map, slides the panel in and opens every icon. Close restores the previous action map,
 * closes the icons, re-evaluates the indicator and slides the panel back to _defaultPosition.
 * OpenUI hands over to the full consolidate screen while briefly blocking UI input under a pause.
 */
using DG.Tweening;
using GameplayIngredients;
using NaughtyAttributes;
using PixelCrushers;
using TalviNex;
using TalviNex.Cat;
using TalviNex.Friendship;
using TalviNex.People.Scripts.Runtime.Manager;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem.UI;

namespace TalviNex
{
    /// <summary>
    /// 資料統整的 HUD
    /// </summary>
    public class ConsolidateInfoUIHUDController : HUDBase, IMessageHandler
    {
        [SerializeField]
        Vector3 _localPosition;

        [SerializeField]
        Vector3 _defaultPosition;

        [SerializeField]
        float _moveSpeed = 0.2f;

        [SerializeField] 
        GameObject _indicatorUIView;

        [SerializeField, OnValueChanged(nameof(UpdateHUBIcons))] 
        GameObject _hubIconsGroupGameObject;

        /// <summary>
        /// Filled by UpdateHUBIcons, which runs only when _hubIconsGroupGameObject is changed in
        /// the inspector, so this array reflects the children present at that moment.
        /// </summary>
        [SerializeField, ReadOnly]
        ConsolidateHUBIcon[] _hubIcons;

        [SerializeField, ReadOnly]
        SelectableUiElementWithMove _firstSelectIcon;

        [SerializeField]
        UnityEvent _onOpened = new UnityEvent();

        [SerializeField]
        UnityEvent _onClosed = new UnityEvent();

        public UnityEvent OnOpened => _onOpened;
        public UnityEvent OnClosed => _onClosed;

        private Tween _moveTween;

        // Simple access to certain managers
        private KeywordManager _keywordManager;
        /// <summary>
        /// Kept so Finalize unsubscribes from the same instances Initialize found; Finalize
        /// therefore needs Initialize to have run first, or these fields are null.
        /// </summary>
        private FishingFlowController _fishingFlowController;

        private void UpdateHUBIcons()
        {
            _hubIcons = _hubIconsGroupGameObject.GetComponentsInChildren<ConsolidateHUBIcon>();
            // First throws if the group has no SelectableUiElementWithMove; otherwise the first
            // one in hierarchy order becomes the icon selected on Open.
            _firstSelectIcon = _hubIconsGroupGameObject.GetComponentsInChildren<SelectableUiElementWithMove>().First();

        }

        private void Start()
        {
            Initialize();
        }


        private void OnDestroy()
        {
            Finalize();
        }


        public void Initialize()
        {

            // Indicator UI System
            // Put all indicator UI adding here
            // Adding new indicator UI from the adding function

            // Encyclopedia
            Encyclopedia.UnlockEvent += ActiveIndicatorUIView;
            Encyclopedia.CountUpEvent += ActiveIndicatorUIView;
            Encyclopedia.UpdateTaskEvent += ActiveIndicatorUIView;


            // Keyword
            _keywordManager = Manager.Get<KeywordManager>();
            _keywordManager.OnAcquired += ActiveIndicatorUIView;
            _keywordManager.OnUnacquired += ActiveIndicatorUIView;
            _keywordManager.OnKeywordUpdated += ActiveIndicatorUIView;

            // Fishing
            _fishingFlowController = PlayerCharacterFinder.GameObject.GetComponentInChildren<FishingFlowController>(true);
            _fishingFlowController.OnFishingEnd += ActiveIndicatorUIView;

            // Cat
            CatDataManager.OnUnlocked += ActiveIndicatorUIView;
            CatDataManager.OnUnlockedPreferFoodItemListUpdated += ActiveIndicatorUIView;

            // Friendship
            FriendshipHandler.OnFriendshipLevelUp += ActiveIndicatorUIView;

            // Present
            PresentSystem.OnSetDynamicPresentData += ActiveIndicatorUIView;

            // People
            PeopleManager.OnRevealPeoplePresent += ActiveIndicatorUIView;

            // OnMessage
            MessageSystem.AddListener(this, "Quest State Changed", string.Empty);
            // Each of these messages reaches OnMessage, which only refreshes the indicator.
            MessageSystem.AddListener(this, "Quest Counter Changed", string.Empty);
            MessageSystem.AddListener(this, "Refresh UIs", string.Empty);
            MessageSystem.AddListener(this, "Quest Track Toggle Changed", string.Empty);

        }


        public void Finalize()
        {
            // Indicator UI System
            // Put all indicator UI remove listener here
            // Remove off all indicator UI from the adding

            // Encyclopedia
            Encyclopedia.UnlockEvent -= ActiveIndicatorUIView;
            Encyclopedia.CountUpEvent -= ActiveIndicatorUIView;
            Encyclopedia.UpdateTaskEvent -= ActiveIndicatorUIView;


            // Keyword
            _keywordManager.OnAcquired -= ActiveIndicatorUIView;
            _keywordManager.OnUnacquired -= ActiveIndicatorUIView;
            _keywordManager.OnKeywordUpdated -= ActiveIndicatorUIView;

            // Fishing
            _fishingFlowController.OnFishingEnd -= ActiveIndicatorUIView;

            // Cat
            CatDataManager.OnUnlocked -= ActiveIndicatorUIView;
            CatDataManager.OnUnlockedPreferFoodItemListUpdated -= ActiveIndicatorUIView;

            // Friendship
            FriendshipHandler.OnFriendshipLevelUp -= ActiveIndicatorUIView;

            // Present
            PresentSystem.OnSetDynamicPresentData -= ActiveIndicatorUIView;

            // People
            PeopleManager.OnRevealPeoplePresent -= ActiveIndicatorUIView;

            // OnMessage
            MessageSystem.RemoveListener(this, "Quest State Changed", string.Empty);
            MessageSystem.RemoveListener(this, "Quest Counter Changed", string.Empty);
            MessageSystem.RemoveListener(this, "Refresh UIs", string.Empty);
            MessageSystem.RemoveListener(this, "Quest Track Toggle Changed", string.Empty);
        }



        public override void Open(IUIData data = null)
        {
            // 先放到第一個選擇的 icon ，再讓玩家決定要移動到哪

            _firstSelectIcon.Select();

            // The action map is switched only when a different map is current, so reopening while
            // already in this map leaves input untouched.
            if(!(GameInputManager.PlayerInput.currentActionMap.name.Equals("UI.ConsolidateInformation")))
            {
                GameInputManager.SwitchCurrentActionMapWithBinding("UI.ConsolidateInformation", true);
            }

            _moveTween = transform.DOLocalMove(_localPosition, _moveSpeed);
            foreach (ConsolidateHUBIcon icon in _hubIcons)
            {
                icon.Open();
            }

            IsOpened = true;

            // 顯示 UI 後發送 bool 值反轉給 HUD 管理後調用相關 Event Trigger
            _onOpened.Invoke();
        }


        public override void Close()
        {
            // 先關 UI 再 Resume Game Play
            if (GameInputManager.PlayerInput.currentActionMap.name.Equals("UI.ConsolidateInformation"))
            {
                GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            }

            // Stops a slide-in that is still running so it does not fight the slide-out started at
            // the end of Close.
            _moveTween?.Kill();

            foreach (ConsolidateHUBIcon icon in _hubIcons)
            {
                icon.Close();
            }

            // Unlike ActiveIndicatorUIView, this only acts when the indicator is on, and it stays
            // on if IsAnyContentDirty still reports changes; off happens only once all content is
            // clean.
            InactiveIndicatorUIView();

            _onClosed.Invoke();

            IsOpened = false;

            transform.DOLocalMove(_defaultPosition, _moveSpeed);
        }

        public void OpenUI()
        {
            // The pause started here is ended by the matching Resume in InterruptUIInputEvents,
            // which passes the same PauseType and this as the source.
            PauseController.Pause(PauseType.UIPause, new PauseResumeExecuteInfo(this));
            Close();
            UIInputControlForwardingObserver.NotifyDelayOpen("DefaultUI/ConsolidateUI");
            GlobalCoroutineRunner.StartCoroutine(InterruptUIInputEvents());
        }

        private IEnumerator InterruptUIInputEvents()
        {
            var uiInputModule = Manager.Get<GameInputManager>().UIInputModule;
            uiInputModule.enabled = false;
            // WaitForSecondsRealtime ignores Time.timeScale, so the 0.1 s wait still elapses while
            // paused; during it the UI input module is disabled, so no UI input is handled.
            yield return new WaitForSecondsRealtime(0.1f);
            uiInputModule.enabled = true;
            PauseController.Resume(PauseType.UIPause, new PauseResumeExecuteInfo(this));
        }

        private void ActiveIndicatorUIView()
        {
            // Only an inactive indicator is reconsidered, and it turns on only if some content is
            // dirty: off and dirty becomes on, off and clean stays off, and an active indicator is
            // left alone until Close.
            if (!(_indicatorUIView.activeSelf))
            {
                _indicatorUIView.gameObject.SetActive(ConsolidateUIManager.IsAnyContentDirty());
            }
        }

        // Keyword Event Distribute Trigger
        private void ActiveIndicatorUIView(string obj)
        {
            ActiveIndicatorUIView();
        }

        // Cat Event Distribute Trigger
        private void ActiveIndicatorUIView(uint obj)
        {
            ActiveIndicatorUIView();
        }

        /// <summary>
        /// Like the single-argument overloads, this discards its arguments so events with two
        /// parameters can share the parameterless refresh.
        /// </summary>
        private void ActiveIndicatorUIView(string characterID, int level)
        {
            ActiveIndicatorUIView();
        }

        private void ActiveIndicatorUIView(string characterid, string itemname)
        {
            ActiveIndicatorUIView();
        }

        private void InactiveIndicatorUIView()
        {
            if (_indicatorUIView.activeSelf)
            {
                _indicatorUIView.gameObject.SetActive(ConsolidateUIManager.IsAnyContentDirty());
            }
        }

        public void OnMessage(MessageArgs messageArgs)
        {
            // Every registered message is handled the same way; messageArgs is not inspected.
            ActiveIndicatorUIView();
        }
    }
}
