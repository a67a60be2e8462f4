/*
 * Shows the key bindings of one group as scroll-list items and acts on the item the player
 * submits. Depending on the entry type, it starts an interactive rebind, explains why the entry is
 * read-only, resets the draft overrides or opens the input-preset popup. A rebind runs on a clone
 * of the entry's first action. The resulting override path goes to InputSettingsSetter as a draft,
 * and the draft's result picks the confirmation popup or notification to show. While a popup is
 * open, device changes are blocked on the settings page, and each popup button clears that block
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Serialization;

using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Input;
using TalviNex.Input.KeyBinding;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;

namespace TalviNex.UI.InputSettings.ViewModels
{
    /// <summary>
    /// 단일 키바인딩 그룹을 읽어서 스크롤뷰 UI를 구성하는 ViewModel
    /// </summary>
    public class KeyBindingListUIViewModel : FancyScrollUIViewModel<IKeyBindingListItemPresenter>, IKeyBindingListPresenter
    {
        /// <summary>
        /// Lets other view models subscribe to be told when finalized bindings or a preset change
        /// mean their own lists must be rebuilt.
        /// </summary>
        public event System.Action NeedToRefresh
        {
            add => _needToRefresh += value;
            remove => _needToRefresh -= value;
        }

        /// <summary>
        /// The scroll view sizes itself from this, so it is zero until UpdateList fills the model
        /// list.
        /// </summary>
        public override int ItemCount => _modelList?.Count ?? 0;
        /// <summary>
        /// Raised after a draft's FinalizeStep, a reset or a preset change, and never for a
        /// cancelled rebind.
        /// </summary>
        private event System.Action _needToRefresh;

        [SerializeField, Label("중복 적용 팝업 제목")] private LocalizedString _needsConfirmCommonTitleText;
        [SerializeField, Label("중복 적용 팝업 내용")] private LocalizedString _needsConfirmCommonContentText;
        [SerializeField, Label("초기화 팝업 제목")] private LocalizedString _resetConfirmTitleText;
        [SerializeField, Label("초기화 팝업 제목")] private LocalizedString _resetConfirmContentText;
        [SerializeField, Label("입력 프리셋 확정 팝업 제목")] private LocalizedString _inputPresetConfirmTitleText;
        [SerializeField, Label("입력 프리셋 확정 팝업 내용")] private LocalizedString _inputPresetConfirmContentText;
        [SerializeField, Label("읽기 전용 제한 메시지")] private LocalizedString _readOnlyRestrictionMessage;
        [SerializeField, Label("읽기 전용 수정 힌트 메시지")] private LocalizedString _readOnlyEditHintMessage;
        [SerializeField, Label("공통 그룹에 의해 막힘 메시지")] private LocalizedString _blockedByCommonConflictMessage;
        [SerializeField, Label("단일 읽기 전용에 의해 막힘 메시지")] private LocalizedString _blockedByReadOnlyConflictMessage;
        [SerializeField, Label("다중 읽기 전용에 의해 막힘 메시지")] private LocalizedString _blockedByReadOnlyConflictsMessage;
        [SerializeField, Label("초기화 할 것이 없음 메시지")] private LocalizedString _nothingToResetMessage;
        [SerializeField, Label("키 재설정 취소 메시지")] private LocalizedString _rebindingCanceledMessage;

        [SerializeField, Label("오른쪽이 Default인 팝업")] private TwoButtonPopup _twoButtonPopupPrefab;

        [FormerlySerializedAs("_inputSettingPageViewModel"), SerializeField] private InputSettingsPageUIViewModel _inputSettingsPageViewModel;
        [FormerlySerializedAs("_keyBindingListKeyGuideGroup"), SerializeField] private KeyGuideGroup _keyBindingKeyGuideGroup;
        [SerializeField] private KeyGuideGroup _keyBindingListeningKeyGuideGroup;
        [SerializeField] private KeyGuideGroup _twoButtonPopupKeyGuideGroup;

        [SerializeField, Label("리바인딩 성공")] private UnityEvent<string> _rebindingSucceed;

        /// <summary>
        /// One pointer per entry of the current group, in the group's own order; the scroll view
        /// maps cell indices straight into this list.
        /// </summary>
        private readonly List<DataModelPointer> _modelList = new List<DataModelPointer>();
        /// <summary>
        /// Non-null only between PerformInteractiveRebind and FinishRebinding, so it marks whether
        /// a rebind is waiting for input.
        /// </summary>
        private InputActionRebindingExtensions.RebindingOperation _currentRebindingOperation;

        protected override void UnbindViews()
        {
            base.UnbindViews();

            // Cancelling here leads into the OnCancel callback, which shows the cancelled message
            // and releases the operation and the cloned action when views are unbound mid-rebind.
            _currentRebindingOperation?.Cancel();
        }

        /// <summary>
        /// Rebuilds the model list from a group.
        /// </summary>
        public void UpdateList(KeyBindingGroup keyBindingGroup)
        {
            // Clears first so each DataIndex is the entry's position in the group and also its
            // position in this list; for example, the third info gets DataIndex 2 and sits at
            // _modelList[2].
            _modelList.Clear();
            // 엔트리 풀 만들어서 리스트에 채우기
            IEnumerable<DataModelPointer> plannedMenus = keyBindingGroup.KeyBindingInfos.Select((info, index) =>
            {
                return new DataModelPointer(index, info);
            });

            _modelList.AddRange(plannedMenus);
            // 갱신
            RefreshViewData(false, true);
        }

        /// <summary>
        /// Empties the model so ItemCount drops to zero; no view refresh is requested here.
        /// </summary>
        public void ClearList()
        {
            _modelList.Clear();
        }

        /// <summary>
        /// Fills one cell; the cell's Index is the list position asked for by the scroll view.
        /// </summary>
        public override void OnCellUpdate(IKeyBindingListItemPresenter childPresenter)
        {
            int index = childPresenter.Index;
            // Cells whose index falls outside the current list are cleared rather than left
            // showing stale bindings.
            if (_modelList == null || index < 0 || index >= _modelList.Count)
            {
                childPresenter.ClearContent();
                return;
            }
            
            DataModelPointer pointer = _modelList[childPresenter.Index];
            childPresenter.DataIndex = pointer.DataIndex;
            // The listening flag lets the cell draw its waiting-for-input state while a rebind on
            // this entry is running.
            childPresenter.UpdateFromModel(pointer.KeyBindingInfo, pointer.IsListeningForInput);
        }
        /// <summary>
        /// Dispatches on the type of the selected entry.
        /// </summary>
        protected override void OnSubmitItem()
        {
            // 선택된 인덱스가 유효하지 않으면 무시
            if (SelectedIndex < 0 || SelectedIndex >= ItemCount)
            {
                return;
            }

            KeyBindingInfo keyBindingInfo = _modelList[SelectedIndex].KeyBindingInfo;

            // An entry without InputControlInfo yields an empty ID, so the read-only case then
            // falls through to the generic restriction message.
            string id = keyBindingInfo.InputControlInfo ? keyBindingInfo.InputControlInfo.ID : string.Empty;

            switch (keyBindingInfo.Type)
            {
                // 키 리바인딩 UI 표시
                case KeyBindingInfo.InfoType.Rebind:
                {
                    StartInteractiveRebind(keyBindingInfo);
                    break;
                }
                // 읽기 전용 키 리바인딩 UI 표시
                case KeyBindingInfo.InfoType.ReadOnly:
                {
                    NotifyReadOnlyRestrictionMessage(id);
                    break;
                }
                // 초기화
                case KeyBindingInfo.InfoType.Reset:
                {
                    TryReset();
                    break;
                }
                // 입력 프리셋 변경
                case KeyBindingInfo.InfoType.InputPreset:
                {
                    TryChangeInputPreset();
                    break;
                }
            }
        }
        /// <summary>
        /// The key guide follows list focus: shown on select, hidden on deselect.
        /// </summary>
        protected override void OnSelect()
        {
            _keyBindingKeyGuideGroup.Show();
        }
        protected override void OnDeselect()
        {
            _keyBindingKeyGuideGroup.Hide();
        }
        /// <summary>
        /// Picks the read-only message.
        /// </summary>
        private void NotifyReadOnlyRestrictionMessage(string id)
        {
            // When the ID also belongs to a rebindable entry in some group, the hint names that
            // group and binding so the player knows where the key can be edited; any other case
            // gets the generic restriction text.
            if (InputSettingsSetter.TryGetBindingGroupAndInfo(id, out KeyBindingGroup group, out KeyBindingInfo info) &&
                info.Type == KeyBindingInfo.InfoType.Rebind)
            {
                string groupName = group.DisplayName?.GetLocalizedStringSafe();
                string bindingName = info.DisplayName?.GetLocalizedStringSafe();
                NotificationCenter.Notify(NotificationPath.SettingSystemMessage, Priority.Urgent, new SystemMessageFormat(_readOnlyEditHintMessage?.GetLocalizedStringSafe(groupName, bindingName)));
                return;
            }

            NotificationCenter.Notify(NotificationPath.SettingSystemMessage, Priority.Urgent, new SystemMessageFormat(_readOnlyRestrictionMessage?.GetLocalizedStringSafe()));
        }

        /// <summary>
        /// Mutable per-row state; the listening flag is written by PerformInteractiveRebind and
        /// FinishRebinding, then read in OnCellUpdate.
        /// </summary>
        private class DataModelPointer
        {
            public int DataIndex { get; set; }
            public KeyBindingInfo KeyBindingInfo { get; set; }
            public bool IsListeningForInput { get; set; }

            public DataModelPointer(int dataIndex, KeyBindingInfo keyBindingInfo)
            {
                DataIndex = dataIndex;
                KeyBindingInfo = keyBindingInfo;
            }
        }
        /// <summary>
        /// Needs the entry's InputControlInfo, and that info must have at least one action.
        /// </summary>
        private void StartInteractiveRebind(KeyBindingInfo keyBindingInfo)
        {
            InputControlInfo inputControlInfo = keyBindingInfo.InputControlInfo;

            // 키 액션이 없는 경우 예외 처리
            var inputActions = inputControlInfo.InputActions;
            if (inputActions.Length == 0)
            {
                Debug.LogError($"[{nameof(KeyBindingListUIViewModel)}] {inputControlInfo}에서 리바인드 가능한 액션이 없습니다.", inputControlInfo);
                return;
            }
            // Rebinding a clone puts the interactive override on the copy; the new path is later
            // read from the copy and handed to InputSettingsSetter instead of being kept on the
            // real action.
            InputAction inputAction = inputActions.First().Clone();

            PerformInteractiveRebind(inputAction, inputControlInfo);
        }
        private void PerformInteractiveRebind(InputAction dummyAction, InputControlInfo inputControlInfo)
        {
            // Finds which binding of the action uses this entry's control path, ignoring case; for
            // example, the control "<Keyboard>/space" against bindings [<Gamepad>/buttonSouth,
            // <Keyboard>/Space] gives index 1.
            int bindingIndex = dummyAction.bindings.IndexOf(x => string.Equals(x.path, inputControlInfo.InputControl, System.StringComparison.OrdinalIgnoreCase));
            if (bindingIndex < 0)
            {
                Debug.LogError($"[{nameof(KeyBindingListUIViewModel)}] {inputControlInfo}에서" +
                               $" {inputControlInfo.InputControl}을 사용하는 액션이 없습니다.", inputControlInfo);
                return;
            }

            // The Input System refuses to start an interactive rebind on an enabled action, so the
            // clone is disabled first.
            dummyAction.Disable();

            // Read once and captured by the callbacks below, so FinishRebinding clears the flag on
            // this same row even if the selection moves during the rebind.
            DataModelPointer pointer = _modelList[SelectedIndex];

            // 입력 대기열에 지정할 수 있게 하기
            pointer.IsListeningForInput = true;
            _keyBindingListeningKeyGuideGroup.Show();

            // 액션을 이용해 바인딩 오버라이드 수행
            _currentRebindingOperation = dummyAction.PerformInteractiveRebinding(bindingIndex);

            //Apply device filters from control schemes
            ApplyDeviceFiltersFromBindingGroups(_currentRebindingOperation, dummyAction.bindings[bindingIndex]);

            // Restricts candidate controls to the devices of the control schemes named in the
            // binding's groups.
            void ApplyDeviceFiltersFromBindingGroups(InputActionRebindingExtensions.RebindingOperation rebindingOperation, InputBinding binding)
            {
                InputActionAsset inputActionAsset = GameInputManager.PlayerInput.actions;
                // Groups are separator-joined scheme names; for example, "Keyboard&Mouse" matches
                // a scheme with that binding group, and each of its device requirements (say
                // <Keyboard> and <Mouse>) is added as a path candidate controls must match.
                string[] groupNames = binding.groups.Split(InputBinding.Separator);
                for (int group = 0; group < groupNames.Length; group++)
                {
                    string groupName = groupNames[group];

                    //Find control scheme with name matching binding group
                    int controlSchemeIndex = inputActionAsset.controlSchemes.IndexOf(
                            scheme => groupName.Equals(scheme.bindingGroup, System.StringComparison.InvariantCultureIgnoreCase));
                    // A group name with no matching scheme adds no restriction.
                    if (controlSchemeIndex != -1)
                    {
                        //Found - get all device path required
                        var controlScheme = inputActionAsset.controlSchemes[controlSchemeIndex];
                        foreach (InputControlScheme.DeviceRequirement deviceRequirement in controlScheme.deviceRequirements)
                        {
                            rebindingOperation.WithControlsHavingToMatchPath(deviceRequirement.controlPath);
                        }
                    }
                }
            }

            // Screens each candidate control against the table's allowed paths.
            _currentRebindingOperation.OnPotentialMatch(operation =>
            {
                bool valid = false;
                // Normalizing first lets a single allowed path for a combined modifier key accept
                // the left or right physical key.
                InputControl control = Normalize(operation.selectedControl);
                foreach(string path in KeyBindingTableAsset.Table.AllowedControls)
                {
                    if (InputControlPath.Matches(path, control))
                    {
                        valid = true;
                        break;
                    }
                }

                if (!valid)
                {
                    // A control outside every allowed path cancels the whole operation, which runs
                    // the OnCancel callback and its cancelled message.
                    operation.Cancel();
                }
            }).OnCancel(a =>
            {
                NotificationCenter.Notify(NotificationPath.SettingSystemMessage, Priority.Urgent, new SystemMessageFormat(_rebindingCanceledMessage?.GetLocalizedStringSafe()));
                FinishRebinding();
            }).OnComplete(a => 
            {
                // 리바인딩을 통한 경로 등록 시도
                string overridePath = dummyAction.bindings[bindingIndex].overridePath;
            
                // modifier 경로 정규화
                overridePath = InputSettingsSetter.NormalizeModifierPath(overridePath);

                // 엔트리 만들기
                var draftResult = InputSettingsSetter.TrySetDraft(inputControlInfo.ID, new InputSettingsSetter.OverrideEntry() { OverridePath = overridePath });
                // IDs of the read-only entries the new path collides with; the messages below name
                // only the first of them.
                var conflictedIDs = draftResult.ReadOnlyConflictIDs;
                int overlapCount = conflictedIDs.Count;
                string conflictedID = conflictedIDs.FirstOrDefault();

                // 결과에 따른 UI 표시
                switch (draftResult.Result) {
                    // 성공 - 성공 알림 및 UI 갱신
                    case InputSettingsSetter.DraftEvalResult.Ok: {
                        // Commits the draft before listeners refresh, so they read the new
                        // binding.
                        draftResult.FinalizeStep?.Invoke();

                        _needToRefresh?.Invoke();

                        // Passes the control ID of the entry that was rebound.
                        _rebindingSucceed?.Invoke(inputControlInfo.ID);

                        FinishRebinding();
                    }
                    break;

                    // 중복된 키를 대체 시도 - confirm 메시지 표시
                    case InputSettingsSetter.DraftEvalResult.NeedsConfirm: {
                        // Runs only if the player confirms replacing the duplicate key.
                        void RetryChoice()
                        {
                            draftResult.FinalizeStep?.Invoke();

                            _needToRefresh?.Invoke();
                            RefreshViewData();

                            _inputSettingsPageViewModel.BlockDeviceChange = false;
                            _twoButtonPopupKeyGuideGroup.Hide();
                        }

                        // Blocks device changes on the page while the popup is open; both buttons
                        // clear the block again.
                        _inputSettingsPageViewModel.BlockDeviceChange = true;
                        _twoButtonPopupKeyGuideGroup.Show();

                        TwoButtonPopup.Show(_twoButtonPopupPrefab, true,
                            _needsConfirmCommonContentText,
                            leftButtonText: null, leftButtonCallback: RetryChoice,
                            rightButtonText: null, rightButtonCallback: () =>
                            {
                                _inputSettingsPageViewModel.BlockDeviceChange = false;
                                _twoButtonPopupKeyGuideGroup.Hide();
                            }, 
                            title: _needsConfirmCommonTitleText
                        );

                        // Ends the rebind at once, releasing the operation and clone while the
                        // popup is still open; the confirm callback needs only the captured
                        // draftResult.
                        FinishRebinding();
                    }
                    break;

                    // 같은 공통 키로 대체했다는 메시지 표시
                    case InputSettingsSetter.DraftEvalResult.BlockedByCommonConflict: {
                        // The draft's FinalizeStep still runs after the notice.
                        NotificationCenter.Notify(NotificationPath.SettingSystemMessage, Priority.Urgent, new SystemMessageFormat(_blockedByCommonConflictMessage?.GetLocalizedStringSafe()));

                        draftResult.FinalizeStep?.Invoke();

                        FinishRebinding();
                    }
                    break;

                    // 읽기 전용으로 차단됐다는 메시지 표시
                    case InputSettingsSetter.DraftEvalResult.BlockedByReadOnlyConflict: {

                        if (overlapCount <= 0)
                        {
                            Debug.LogError($"[{nameof(KeyBindingListUIViewModel)}] 충돌된 읽기 전용이 없음에도" +
                                           $" 충돌됐다고 판단됐습니다.", this);
                            return;
                        }

                        // 같은 그룹인 충돌 ID 리스트 만들기
                        KeyBindingGroup group = KeyBindingTableAsset.Table.KeyBindingGroups.FirstOrDefault(group => {
							HashSet<string> ids = group.KeyBindingInfos
								.Where(info => !KeyBindingInfo.IsSettingType(info.Type) && info.InputControlInfo)
								.Select(info => info.InputControlInfo.ID)
								.ToHashSet();
						    return ids.Contains(inputControlInfo.ID) && ids.Contains(conflictedID);
						});

                        // 같은 그룹에 충돌된 아이디가 있을 경우 - 해당 항목 불가 알림 띄우기
                        if (group != null)
                        {
                            string groupName = group.DisplayName?.GetLocalizedStringSafe();
                            // The name shown is that of the first conflicting entry, looked up
                            // within the group just found.
                            string bindingName = group.KeyBindingInfos.FirstOrDefault(info => info.InputControlInfo && info.InputControlInfo.ID == conflictedID)?.DisplayName?.GetLocalizedStringSafe();

                            if (overlapCount == 1)
                            {
                                NotificationCenter.Notify(NotificationPath.SettingSystemMessage, Priority.Urgent, new SystemMessageFormat(_blockedByReadOnlyConflictMessage?.GetLocalizedStringSafe(groupName, bindingName)));
                            }
                            else
                            {
                                // The extra argument counts the other conflicts; for example,
                                // three conflicting IDs give the first one's name plus 2.
                                NotificationCenter.Notify(NotificationPath.SettingSystemMessage, Priority.Urgent, new SystemMessageFormat(_blockedByReadOnlyConflictsMessage?.GetLocalizedStringSafe(groupName, bindingName, overlapCount - 1)));
                            }
                        }
                        // 너무 이상한 타입일 경우엔 에러 표시
                        else
                        {
                            Debug.LogError($"[{nameof(KeyBindingListUIViewModel)}] {conflictedID}을 사용하는 그룹 및 정보 찾기 실패했습니다.", this);
                        }

                        // FinalizeStep runs whether or not a group was found for the message.
                        draftResult.FinalizeStep?.Invoke();

                        FinishRebinding();
                    }
                    break;

                    // 읽기 전용을 무시하며 대체 - confirm 메시지 표시
                    case InputSettingsSetter.DraftEvalResult.BlockedByCurrentGroupReadOnlyConflict: {
                        // Handles a conflict with a read-only entry in the same group as the entry
                        // being edited.
                        if (overlapCount <= 0)
                        {
                            Debug.LogError($"[{nameof(KeyBindingListUIViewModel)}] 충돌된 읽기 전용이 없음에도" +
                                           $" 충돌됐다고 판단됐습니다.", this);
                            return;
                        }

                        // 같은 그룹인 충돌 ID 리스트 만들기
                        if (InputSettingsSetter.TryGetBindingGroupAndInfo(inputControlInfo.ID, out KeyBindingGroup group, out KeyBindingInfo info)) {
                            // Only read-only rows of the edited entry's own group are searched for
                            // the conflicting ID; if the group lookup fails, no message is shown
                            // and the draft is still finalized.
                            var conflictedInfo = group.KeyBindingInfos
                                .Where(info => info.Type == KeyBindingInfo.InfoType.ReadOnly)
								.FirstOrDefault(info => info.InputControlInfo && info.InputControlInfo.ID == conflictedID);

                            if (conflictedInfo == null)
                            {
                                Debug.LogError($"[{nameof(KeyBindingListUIViewModel)}] 충돌된 ID({conflictedID})에" +
                                               $" 해당하는 정보를 찾을 수가 없습니다.", this);
                                // Ends the rebind without finalizing the draft when the
                                // conflicting row cannot be found.
                                FinishRebinding();
                                return;
                            }

                            string groupName = group.DisplayName?.GetLocalizedStringSafe();
                            string bindingName = conflictedInfo.DisplayName?.GetLocalizedStringSafe();

                            if (overlapCount == 1)
                            {
                                NotificationCenter.Notify(NotificationPath.SettingSystemMessage, Priority.Urgent, new SystemMessageFormat(_blockedByReadOnlyConflictMessage?.GetLocalizedStringSafe(groupName, bindingName)));
                            }
                            else
                            {
                                // This result allows only a single read-only conflict; with more,
                                // it logs, ends the rebind and returns without finalizing the draft.
                                Debug.LogError($"[{nameof(KeyBindingListUIViewModel)}] 같은 그룹 내에 읽기 설정으로" +
                                               $" 충돌된 아이디가 1개가 아닙니다. ({overlapCount}개)", this);
                                FinishRebinding();
                                return;
                            }
                        }

                        // Reached only when exactly one conflict was reported and named, or when
                        // the group lookup failed.
                        draftResult.FinalizeStep?.Invoke();

                        FinishRebinding();
                    }
                    break;

                    // Any other result ends the rebind without finalizing the draft.
                    default:
                        FinishRebinding();
                        break;
                }
            });
        
            // Shared end of every path through the rebind: it releases the operation and the
            // clone, clears the row's listening flag and redraws.
            void FinishRebinding()
            {
                // Null-conditional calls and the null assignments make the disposal part a no-op
                // if this runs a second time.
                _currentRebindingOperation?.Dispose();
                _currentRebindingOperation = null;

                dummyAction?.Dispose();
                dummyAction = null;
                
                pointer.IsListeningForInput = false;
                _keyBindingListeningKeyGuideGroup.Hide();

                RefreshViewData();
            }

            // 장치 정규화 (왼/오 Shift => Shift (시뮬레이션 통해 알아냄))
            static InputControl Normalize(InputControl inputControl)
            {
                // With no keyboard present there is nothing to compare against, so the control is
                // returned unchanged.
                if (Keyboard.current == null)
                    return inputControl;
                // Left and right variants map to the combined control, so either physical key
                // matches an allowed path written for the combined key.
                if (inputControl == Keyboard.current.leftShiftKey || inputControl == Keyboard.current.rightShiftKey)
                    return Keyboard.current.shiftKey;

                if (inputControl == Keyboard.current.leftCtrlKey || inputControl == Keyboard.current.rightCtrlKey)
                    return Keyboard.current.ctrlKey;

                if (inputControl == Keyboard.current.leftAltKey || inputControl == Keyboard.current.rightAltKey)
                    return Keyboard.current.altKey;

                return inputControl;
            }

            // Starts only after all callbacks are attached, then redraws so the selected row shows
            // its listening state.
            _currentRebindingOperation.Start();
            RefreshViewData();
        }

        /// <summary>
        /// Resetting is offered only when the draft holds overrides; otherwise the player is told
        /// there is nothing to reset.
        /// </summary>
        private void TryReset()
        {
            // 초기화 할 게 있을 시
            if (InputSettingsSetter.HasDraftOverrides)
            {
                _inputSettingsPageViewModel.BlockDeviceChange = true;
                _twoButtonPopupKeyGuideGroup.Show();

                TwoButtonPopup.Show(_twoButtonPopupPrefab, true,
                    _resetConfirmContentText,
                    leftButtonText: null, leftButtonCallback: () =>
                    {
                        // Confirming reapplies the current preset; listeners and this list are
                        // then refreshed so they show its bindings.
                        InputSettingsSetter.ApplyCurrentInputPreset();

                        _needToRefresh?.Invoke();
                        RefreshViewData();

                        _inputSettingsPageViewModel.BlockDeviceChange = false;
                        _twoButtonPopupKeyGuideGroup.Hide();
                    },
                    rightButtonText: null, rightButtonCallback: () =>
                    {
                        _inputSettingsPageViewModel.BlockDeviceChange = false;
                        _twoButtonPopupKeyGuideGroup.Hide();
                    },
                    title: _resetConfirmTitleText
                );
            }
            // 초기화 할 게 없음
            else
            {
                NotificationCenter.Notify(NotificationPath.SettingSystemMessage, Priority.Urgent, new SystemMessageFormat(_nothingToResetMessage?.GetLocalizedStringSafe()));
            }
        }

        /// <summary>
        /// Device changes stay blocked from the moment the preset popup opens until a preset is
        /// applied or the popup is cancelled.
        /// </summary>
        private void TryChangeInputPreset()
        {
            _inputSettingsPageViewModel.BlockDeviceChange = true;

            // 프리셋 팝업 나옴
            InputPresetPopup.Show(true, false, InputSettingsSetter.SelectedInputPresetIndex, 
                submitCallback: ConfirmChangeInputPreset,
                cancelCallback: () => {
                    _inputSettingsPageViewModel.BlockDeviceChange = false;
                } 
            );
        }

        /// <summary>
        /// Applies the chosen preset, first asking for confirmation when unsaved draft overrides
        /// would be replaced.
        /// </summary>
        private void ConfirmChangeInputPreset(int inputPresetIndex)
        {
            if (InputSettingsSetter.HasDraftOverrides)
            {
                void RetryChoice()
                {
                    // Confirming sets the preset, notifies listeners, redraws and lifts the block.
                    InputSettingsSetter.SetInputPreset(inputPresetIndex);

                    _needToRefresh?.Invoke();
                    RefreshViewData();

                    _inputSettingsPageViewModel.BlockDeviceChange = false;
                }

                TwoButtonPopup.Show(_twoButtonPopupPrefab, true,
                    _inputPresetConfirmContentText,
                    leftButtonText: null, leftButtonCallback: RetryChoice, 
                    rightButtonText: null, rightButtonCallback: TryChangeInputPreset,
                    title: _inputPresetConfirmTitleText
                );
            }
            else
            {
                // With no draft overrides, the preset is applied at once with the same refresh and
                // unblock steps as a confirmed change.
                InputSettingsSetter.SetInputPreset(inputPresetIndex);

                _needToRefresh?.Invoke();
                RefreshViewData();

                _inputSettingsPageViewModel.BlockDeviceChange = false;
            }
        }
    }
}
