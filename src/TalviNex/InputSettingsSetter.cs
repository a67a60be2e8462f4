/*
 * Manages keyboard binding overrides in three dictionaries: defaults built from the selected input
 * preset, a draft being edited, and an applied set that is pushed into the Input System's
 * PlayerInput actions and saved. Edits go through TrySetDraft, which scans the key binding table
 * for other IDs whose effective path (draft override or default control path, modifier-normalized)
 * matches the new path. It then blocks the edit, returns a FinalizeStep for confirmation, or
 * writes the draft and marks the displaced IDs as pending rebind. BuildBindingLookup must run
 * first, because TrySetDraft, ScanConflicts and TryGetBindingGroupAndInfo read the ID lookup it
 * fills. After loading, InitializeConflictCandidatesFromLoad records colliding IDs, and each draft
 * write prunes that set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core;
using TalviNex.Input.KeyBinding;
using UnityEngine;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;

namespace TalviNex
{
    public static partial class InputSettingsSetter
    {
        internal const int CURRENT_VERSION = 2;
        private const string APPLY_CURRENT_INPUT_PRESET_MENU_NAME = "TalviNex/입력/현재 프리셋으로 초기화 (플레이 전용)";
        /// <summary>
        /// Index into the preset table; SetInputPreset wraps any value into range before storing it
        /// here.
        /// </summary>
        private static int _selectedInputPresetIndex = 0;

        public static bool IsInputPresetPopupNeeded = false;

        /// <summary>
        /// Holds only the override path, so an entry absent from a dictionary means the binding
        /// uses its default control path.
        /// </summary>
        [Serializable]
        public class OverrideEntry
        {
            public string OverridePath;
            /// <summary>
            /// Returns a new instance so that dictionaries filled through CopyOverrideEntries never
            /// share entry objects; changing an applied entry cannot change the draft and vice
            /// versa.
            /// </summary>
            public OverrideEntry DeepCopy() => new OverrideEntry
            {
                OverridePath = OverridePath
            };
        }

        public readonly partial struct DraftResult
        {
            /// <summary>
            /// Outcome of a draft request; only Ok and the NeedsConfirm-then-FinalizeStep path
            /// actually change the draft.
            /// </summary>
            public DraftEvalResult Result { get; }
            /// <summary>
            /// Set only for NeedsConfirm; invoking it writes the draft and marks the listed
            /// conflicts as pending, and is null for every other result.
            /// </summary>
            public Action FinalizeStep { get; }
            /// <summary>
            /// Filled only for the read-only block results, with the IDs the edit would collide
            /// with; null otherwise.
            /// </summary>
            public IReadOnlyCollection<string> ReadOnlyConflictIDs { get; }
        }

        private readonly partial struct ConflictScanResult
        {
            /// <summary>
            /// ConflictIds are matches that may be displaced by marking them pending, while
            /// ReadOnlyConflictIds are matches ScanConflicts classified as blocking.
            /// </summary>
            public bool HasConflict => ConflictIds.Count > 0;
            public bool HasReadOnlyConflict => ReadOnlyConflictIds.Count > 0;
            public IReadOnlyCollection<string> ConflictIds { get; }
            public IReadOnlyCollection<string> ReadOnlyConflictIds { get; }
        }

        /// <summary>
        /// Group and row that BuildBindingLookup chose for an ID; when an ID appears in several
        /// groups this holds only one of them.
        /// </summary>
        private readonly struct BindingMeta
        {
            public KeyBindingGroup Group { get; }
            public KeyBindingInfo Info { get; }

            public BindingMeta(KeyBindingGroup group, KeyBindingInfo info)
            {
                Group = group;
                Info = info;
            }
        }

        private static Dictionary<string, OverrideEntry> _appliedOverrideEntries = new(); // 모든 검사를 통과한 현재 오버라이드
        /// <summary>
        /// Not readonly because ApplyDraftOverrideEntries replaces this dictionary with the
        /// caller's instance instead of copying into it.
        /// </summary>
        private static Dictionary<string, OverrideEntry> _draftOverrideEntries = new(); // 작업 중인 오버라이드
        private static Dictionary<string, OverrideEntry> _defaultOverrideEntries = new(); // 기본 오버라이드

        /// <summary>
        /// Keyed by InputControlInfo ID; when an ID appears in several groups, a Rebind row takes
        /// precedence over a ReadOnly one.
        /// </summary>
        private static readonly Dictionary<string, BindingMeta> _bindingLookup = new(); // 전체를 돌지 않고 데이터가 있는지 찾기 위함.
        /// <summary>
        /// An ID lands here when another binding takes its path; scans skip it until TrySetDraft
        /// writes a new path for it.
        /// </summary>
        private static readonly HashSet<string> _pendingRebindIds = new(); // 아직 리바인드 되지 않은 ID 보관
        /// <summary>
        /// Filled by InitializeConflictCandidatesFromLoad and shrunk by
        /// RefreshConflictCandidatesAffectedBy after each draft write.
        /// </summary>
        private static readonly HashSet<string> _loadConflictCandidateIds = new(); // 로드 시 초기화 충돌 후보군
        public static bool IsLoadConflictResolutionActive = false; // 로드 시 초기화 충돌 true일 때만 충돌 후보군이 해소될 때 충돌 테이블 꺼지도록

        public static bool HasPendingRebind => _pendingRebindIds.Count > 0;
        public static bool HasLoadConflictCandidates => _loadConflictCandidateIds.Count > 0;
        public static bool HasUnsavedChanges // 저장되지 않은 변경사항이 있는지 확인
        {
            get
            {
                // With equal counts, checking only draft keys against applied is enough: a key
                // missing from the draft would force some draft key to be missing from applied.
                if (_draftOverrideEntries.Count != _appliedOverrideEntries.Count)
                    return true;
                
                // Paths are compared case-insensitively, so a change only in letter case does not
                // count as unsaved.
                foreach (var (id, entry) in _draftOverrideEntries)
                {
                    if (!_appliedOverrideEntries.TryGetValue(id, out OverrideEntry appliedEntry))
                        return true;
                    
                    if (!string.Equals(entry.OverridePath, appliedEntry.OverridePath, StringComparison.OrdinalIgnoreCase))
                        return true;
                }

                return false;
            }
        }
        public static bool HasDraftOverrides // 현재 작업 중인 오버라이드가 기본 오버라이드를 벗어나는지 확인
        {
            get
            {
                if (_draftOverrideEntries.Count != _defaultOverrideEntries.Count) // 작업 중인 오버라이드와 기본 오버라이드의 항목 수가 다르면 벗어난 것으로 판단
                    return true;
                
                // Same key-and-path comparison as HasUnsavedChanges, but against the preset
                // defaults, so a draft rebuilt to match the preset reports false.
                foreach (var (id, entry) in _draftOverrideEntries)
                {
                    if (!_defaultOverrideEntries.TryGetValue(id, out OverrideEntry defaultEntry))
                        return true;
                    
                    if (!string.Equals(entry.OverridePath, defaultEntry.OverridePath, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
                
                return false;
            }
        }
        public static Dictionary<string, OverrideEntry> AppliedOverrideEntries => _appliedOverrideEntries; // 모든 검사를 통과한 현재 오버라이드에 외부에서 접근
        public static int SelectedInputPresetIndex => _selectedInputPresetIndex;

        // 작업 중인 오버라이드 => 적용된 오버라이드로 움직이기
        public static void ApplyOverrides(bool shouldSave = true)
        {
            // Clears applied first and deep-copies every draft entry, so IDs removed from the
            // draft also disappear from applied.
            CopyOverrideEntries(_draftOverrideEntries, ref _appliedOverrideEntries); // 기본 작업 중인 오버라이드 => 적용된 오버라이드 바인딩 처리
            ApplyOverridesToInputSystem();

            if (shouldSave)
                InputSettingsSaver.Save();

            return;

            // 작업 중인 오버라이드 => 적용된 오버라이드 바인딩 처리
            void ApplyOverridesToInputSystem()
            {
                // Assumes GameInputManager.PlayerInput is already set up; this runs on every
                // ApplyOverrides call, including the one from ApplyCurrentInputPreset.
                PlayerInput playerInput = GameInputManager.PlayerInput;

                // Removing all overrides before reapplying means IDs missing from applied fall
                // back to their default bindings instead of keeping a stale override.
                playerInput.actions.RemoveAllBindingOverrides(); // 기존 오버라이드 제거

                foreach (var group in Core.ContentDatabase.KeyBindingTableAsset.Table.KeyBindingGroups)
                {
                    foreach (var info in group.KeyBindingInfos)
                    {
                        InputControlInfo inputControlInfo = info.InputControlInfo;
                        
                        // Only Rebind rows are pushed to the Input System; ReadOnly and setting
                        // rows keep their asset bindings even if an applied entry exists for their
                        // ID.
                        if (info.Type != KeyBindingInfo.InfoType.Rebind)
                            continue;
                        
                        if (!inputControlInfo)
                            continue;

                        if (!_appliedOverrideEntries.TryGetValue(inputControlInfo.ID, out OverrideEntry overrideEntry))
                            continue;

                        // ApplyBindingOverride matches existing bindings by the default control
                        // path and sets their overridePath, so each listed action bound to that
                        // path takes the new key.
                        InputBinding overrideBinding = new ()
                        {
                            path = inputControlInfo.InputControl,
                            overridePath = overrideEntry.OverridePath
                        };

                        foreach (InputAction inputAction in inputControlInfo.InputActions)
                            inputAction.ApplyBindingOverride(overrideBinding);
                    }
                }
            }
        }
        public static void SetInputPreset(int inputPresetIndex)
        {
            // Mathf.Repeat wraps the index: with 3 presets, -1 becomes 2 and 4 becomes 1, so UI
            // arrows can step past either end.
            _selectedInputPresetIndex = (int)Mathf.Repeat(inputPresetIndex, Core.ContentDatabase.InputPresetTableAsset.Table.InputPresets.Count);
            // Switching presets discards both draft and applied overrides and saves immediately.
            ApplyCurrentInputPreset();
        }
        
        // 작업 중인 오버라이드의 초기화
        public static void ApplyCurrentInputPreset()
        {
            // Both sets describe conflicts in the draft being replaced, so they are cleared before
            // the preset paths overwrite it.
            _pendingRebindIds.Clear();
            _loadConflictCandidateIds.Clear();
            LoadOverridesFromPreset();
            // Saves as well as applying, so a preset reset is persisted without a separate apply.
            ApplyOverrides(true);
            
            return;

            void LoadOverridesFromPreset()
            {
                IReadOnlyCollection<InputPreset> inputPresets = Core.ContentDatabase.InputPresetTableAsset.Table.InputPresets;

                // On this error, defaults and draft keep their previous contents, and
                // ApplyOverrides in the caller still runs with that draft.
                if (_selectedInputPresetIndex < 0 || _selectedInputPresetIndex >= inputPresets.Count)
                {
                    Debug.LogError($"[{nameof(InputSettingsSetter)}] {_selectedInputPresetIndex}은 입력 프리셋의 범위인 0 ~ {inputPresets.Count - 1}을 넘어갑니다.", Core.ContentDatabase.InputPresetTableAsset.Table);
                    return;
                }
                
                // Rebuilt from scratch so entries from the previously selected preset do not
                // linger.
                _defaultOverrideEntries.Clear();
                
                // 현재 선택된 입력 프리셋으로
                InputPreset inputPreset = inputPresets.ElementAt(_selectedInputPresetIndex);

                foreach (InputPreset.OverrideEntry overrideEntry in inputPreset.OverrideEntries)
                {
                    OverrideEntry dstEntry = new()
                    {
                        OverridePath = overrideEntry.OverridePath
                    };
                    
                    // Indexer assignment means that if a preset lists the same ID twice, the later
                    // path wins.
                    _defaultOverrideEntries[overrideEntry.ID] = dstEntry;
                }
                
                // The draft receives deep copies, so later draft edits leave the defaults
                // untouched for HasDraftOverrides.
                CopyOverrideEntries(_defaultOverrideEntries, ref _draftOverrideEntries);
            }
        }

        /// <summary>
        /// A false result means the ID currently uses its default control path in the draft.
        /// </summary>
        public static bool TryGetDraft(string id, out OverrideEntry entry) => 
            _draftOverrideEntries.TryGetValue(id, out entry);

        /// <summary>
        /// Also drops the pending and load-candidate sets, because they describe the draft being
        /// thrown away.
        /// </summary>
        public static void ResetDraft() // 작업 중인 오버라이드를 적용된 오버라이드로 리셋
        {
            CopyOverrideEntries(_appliedOverrideEntries, ref _draftOverrideEntries);
            _pendingRebindIds.Clear();
            _loadConflictCandidateIds.Clear();
        }

        // 작업 중인 오버라이드에 오버라이드 엔트리 추가
        public static DraftResult TrySetDraft(string id, OverrideEntry entry)
        {
            var tableAsset = Core.ContentDatabase.KeyBindingTableAsset.Table; // ContentDatabase에서 키 바인딩 테이블 가져옴
            
            // 룩업 테이블 검사
            if (!_bindingLookup.TryGetValue(id, out BindingMeta meta))
            {
                Debug.LogError("[InputSettingsSetter] 룩업 테이블에서 값을 찾지 못했습니다.", tableAsset);
                // NotFound covers IDs that BuildBindingLookup skipped, such as setting rows or
                // rows without control info, as well as unknown IDs.
                return new DraftResult(DraftEvalResult.NotFound, null, null);
            }

            KeyBindingGroup[] groups = tableAsset.KeyBindingGroups;
            // The branch depends on the lookup group, which is the Rebind row's group when the ID
            // has one.
            KeyBindingGroup currentGroup = meta.Group;
            
            // 공용 바인딩
            if (currentGroup.IsCommon)
            {
                // acceptableIDs collects matches that can be displaced; unacceptableIDs collects
                // read-only conflicts that block the edit.
                HashSet<string> acceptableIDs = new();
                HashSet<string> unacceptableIDs = new();
                
                // 공용 바인딩 검사
                foreach (KeyBindingGroup group in groups)
                {
                    // Every group is scanned, including the common group itself.
                    ConflictScanResult scanResult = ScanConflicts(id, entry, group);
                    
                    // 그룹이 공용이고 읽기 전용 바인딩과 충돌
                    if (group.IsCommon && scanResult.HasReadOnlyConflict)
                        return new DraftResult(DraftEvalResult.BlockedByCommonConflict, null, null);
                    
                    // After the loop, read-only matches block the edit; otherwise, if any
                    // displaceable ID belongs to a non-common group, the caller must confirm
                    // through FinalizeStep, and matches only in common groups are displaced at
                    // once.
                    if (scanResult.HasConflict)
                        acceptableIDs.UnionWith(scanResult.ConflictIds); // 충돌하는 바인딩을 합침 (중복 제외)
                    
                    // A group's read-only conflicts count only when the edited ID also appears
                    // there as a ReadOnly row.
                    if (group.KeyBindingInfos
                        .Where(info => info.Type == KeyBindingInfo.InfoType.ReadOnly)
                        .Any(info => info.InputControlInfo && info.InputControlInfo.ID == id))
                    {
                        if (scanResult.HasReadOnlyConflict) // 읽기 전용 충돌이 있으면
                            unacceptableIDs.UnionWith(scanResult.ReadOnlyConflictIds); // 읽기 전용 충돌 바인딩을 합침 (중복 제외)
                    }
                }
                
                // RO 바인딩 블락
                if (unacceptableIDs.Count > 0)
                    return new DraftResult(DraftEvalResult.BlockedByReadOnlyConflict, null, unacceptableIDs);

                // 커먼 바인딩에 충돌
                if (acceptableIDs.Any(key => _bindingLookup.TryGetValue(key, out BindingMeta foundMeta) && !foundMeta.Group.IsCommon))
                    return new DraftResult(DraftEvalResult.NeedsConfirm, () => ApplyDraftWithConflicts(id, entry, acceptableIDs), null);

                // 확인이 필요 없으면 바로 적용
                ApplyDraftWithConflicts(id, entry, acceptableIDs);
            }
            // 개별 바인딩
            else
            {
                // First throws InvalidOperationException if the table has no common group, so the
                // table must define one.
                KeyBindingGroup commonGroup = groups.First(x => x.IsCommon);
                // Any match in the common group blocks an individual binding, whether or not it is
                // read-only.
                ConflictScanResult commonScan = ScanConflicts(id, entry, commonGroup); // 커먼 검사
                
                // RO 또는 일반 바인딩 블락
                if (commonScan.HasReadOnlyConflict || commonScan.HasConflict)
                    return new DraftResult(DraftEvalResult.BlockedByCommonConflict, null, null);

                // Nullable so the code can detect that the ID's lookup group was not among the
                // scanned non-common groups.
                ConflictScanResult? currentGroupScan = null;
                HashSet<string> roSet = new();
                foreach (KeyBindingGroup group in groups)
                {
                    if (group.IsCommon)
                    {
                        // 커먼 그룹 바인딩 검사는 넘어감
                        continue;
                    }
                    
                    // Each non-common group is scanned so that read-only rows of this ID anywhere
                    // can block the edit.
                    ConflictScanResult scanResult = ScanConflicts(id, entry, group); // 현재 그룹 검사
                    
                    // Compares group references, so the current group must be the same instance
                    // the table holds.
                    if (group == currentGroup)
                        currentGroupScan = scanResult;

                    if (group.KeyBindingInfos
                        .Where(info => info.Type == KeyBindingInfo.InfoType.ReadOnly)
                        .Any(info => info.InputControlInfo && info.InputControlInfo.ID == id))
                    {
                        if (scanResult.HasReadOnlyConflict)
                            roSet.UnionWith(scanResult.ReadOnlyConflictIds);
                    }
                }

                // RO 바인딩 블락
                if (roSet.Count > 0)
                    return new DraftResult(DraftEvalResult.BlockedByReadOnlyConflict, null, roSet);

                // Null here means meta.Group was not found in the table's non-common groups.
                if (currentGroupScan == null)
                {
                    Debug.LogError("[InputSettingsSetter] 현재 그룹의 충돌 검사 결과를 찾지 못했습니다.", tableAsset);
                    return new DraftResult(DraftEvalResult.NotFound, null, null);
                }

                // 현재 그룹 RO 바인딩 블락
                if (currentGroupScan.Value.HasReadOnlyConflict)
                    return new DraftResult(DraftEvalResult.BlockedByCurrentGroupReadOnlyConflict, null, currentGroupScan.Value.ReadOnlyConflictIds);

                // 바인딩 등록 강행
                ApplyDraftWithConflicts(id, entry, currentGroupScan.Value.ConflictIds);
                // Individual edits never ask for confirmation; only matches in the current group
                // become pending, and displaceable matches in other non-common groups are left as
                // they are.
                return new DraftResult(DraftEvalResult.Ok, null, null);
            }

            // Reached only from the common branch after an immediate apply; the NeedsConfirm
            // return leaves the draft untouched until FinalizeStep runs.
            return new DraftResult(DraftEvalResult.Ok, null, null);
        }

        /// <summary>
        /// Finds rows in one group, other than the target ID, whose effective path equals the
        /// requested path, and sorts each match into displaceable or blocking.
        /// </summary>
        private static ConflictScanResult ScanConflicts(string id, OverrideEntry entry, KeyBindingGroup group)
        {
            HashSet<string> conflictIDs = new();
            HashSet<string> readOnlyConflictIDs = new();
            // First row in this group carrying the target ID, of any type; it stays null when the
            // ID is absent from the group.
            KeyBindingInfo editableInfoForTargetId = null;

            foreach (KeyBindingInfo info in group.KeyBindingInfos) // 충돌 검사 대상(타입 관계 없음)과 같은 ID를 가진 것만 검사
            {
                if (info.InputControlInfo == null)
                    continue;

                if (info.InputControlInfo.ID != id)
                    continue;

                editableInfoForTargetId = info;
                break;
            }

            // group 내부에 조합 가능한 바인딩 모두 검사
            foreach (KeyBindingInfo info in group.KeyBindingInfos)
            {
                InputControlInfo inputControlInfo = info.InputControlInfo;
                
                // Setting rows carry no key path and are never compared.
                if (KeyBindingInfo.IsSettingType(info.Type))
                    continue;
                
                if (!inputControlInfo)
                    continue;
                
                string compareID = inputControlInfo.ID;
                
                if (id == compareID)
                    continue;
                
                // Pending IDs have already lost their path, so they cannot collide again until
                // they are rebound.
                if (_pendingRebindIds.Contains(compareID))
                    continue;
                
                // ID가 다르고 && 패스가 같은 걸 찾음
                if (!string.Equals(GetEffectivePath(inputControlInfo), entry.OverridePath, StringComparison.OrdinalIgnoreCase))
                    continue;
                
                // Classification uses lookup groups rather than the scanned group:
                // groupForCompareID holds id's lookup group and groupForID holds compareID's. The
                // indexer throws KeyNotFoundException if BuildBindingLookup has not run on this
                // table.
                KeyBindingGroup groupForCompareID = _bindingLookup[id].Group;
                KeyBindingGroup groupForID = _bindingLookup[compareID].Group;
                
                bool isConflict;
                // Two IDs whose lookup groups match are always displaceable, never blocking.
                if (groupForCompareID == groupForID)
                {
                    isConflict = false; // 같은 그룹끼리는 충돌 아님 (이전 바인딩 오버라이드에서 도출되는 문제일 가능성 높음)
                }
                else
                {
                    // Otherwise the match blocks if id's lookup group has a ReadOnly row for
                    // compareID.
                    isConflict = HasReadOnlyBindingFor(groupForCompareID, compareID); // 지금까지 검사한 바인딩이 읽기 전용 여부 확인
                    
                    // For a non-common id group, the match also blocks if compareID's group has a
                    // ReadOnly row for id, or if both the target's row in this group and the
                    // matching row are ReadOnly.
                    if (!groupForCompareID.IsCommon)
                    {
                        // RO 바인딩이 일반 바인딩(개별 바인딩)을 건드리는지 검사
                        isConflict = isConflict || HasReadOnlyBindingFor(groupForID, id);

                        // && binds tighter than ||, so this reads isConflict || (target row
                        // ReadOnly && matching row ReadOnly).
                        if (editableInfoForTargetId != null)
                            isConflict = isConflict || editableInfoForTargetId.Type == KeyBindingInfo.InfoType.ReadOnly && info.Type == KeyBindingInfo.InfoType.ReadOnly;
                    }
                }
                
                if (isConflict)
                    readOnlyConflictIDs.Add(compareID);
                else
                    conflictIDs.Add(compareID);
            }
            // Both sets may be empty, in which case HasConflict and HasReadOnlyConflict are both
            // false.
            return new ConflictScanResult(conflictIDs, readOnlyConflictIDs);
            
            // 바인딩 인풋 정보가 읽기 전용인지 확인
            bool HasReadOnlyBindingFor(KeyBindingGroup bindingGroup, string candidateId)
            {
                // Looks only for ReadOnly rows; a Rebind row with the same ID in that group does
                // not count.
                return bindingGroup.KeyBindingInfos.Any(info =>
                    info.Type == KeyBindingInfo.InfoType.ReadOnly && info.InputControlInfo && info.InputControlInfo.ID == candidateId);
            }
        }
        
        /// <summary>
        /// Writes a vetted path into the draft and marks the given conflicting IDs as pending;
        /// callers run the conflict checks before this.
        /// </summary>
        private static void ApplyDraftWithConflicts(string id, OverrideEntry entry, IEnumerable<string> conflictIDs)
        {
            // 룩업 테이블 검사
            if (!_bindingLookup.TryGetValue(id, out BindingMeta meta))
            {
                Debug.LogError("[InputSettingsSetter] 룩업 테이블이 구성되지 않았습니다.");
                return;
            }
            
            // The edited ID now has a chosen path, so it leaves the pending set even if another
            // edit had displaced it.
            _pendingRebindIds.Remove(id);

            // A path equal to the row's default control path, ignoring case, removes the draft
            // entry so the draft keeps only deviations; otherwise the caller's entry object is
            // stored without copying.
            if (string.Equals(meta.Info.InputControlInfo.InputControl, entry.OverridePath, StringComparison.OrdinalIgnoreCase))
                _draftOverrideEntries.Remove(id); // 초기값으로 돌아감 (충돌은 직전에 검사하기 때문에 추가 검사 불필요)
            else
                _draftOverrideEntries[id] = entry; // 충돌 무시하고 바인딩 강행

            // Null is accepted and simply marks nothing pending.
            if (conflictIDs != null)
            {
                foreach (string conflictID in conflictIDs)
                    _pendingRebindIds.Add(conflictID);
            }
            
            // Runs after the draft and pending set are updated, because candidate pruning reads
            // both.
            RefreshConflictCandidatesAffectedBy();
        }

        // 드래프트 이전 등록용 오버라이드 엔트리는 충돌을 적용하지 말아야 해서 이를 배제하기 위함
        internal static void ApplyDraftOverrideEntries(Dictionary<string, OverrideEntry> draftOverrideEntries)
        {
            // Entries loaded this way bypass conflict checks, so stale pending and candidate sets
            // are cleared with them.
            _pendingRebindIds.Clear();
            _loadConflictCandidateIds.Clear();
            // The caller's dictionary becomes the draft itself, so the caller must not keep
            // modifying it afterwards.
            _draftOverrideEntries = draftOverrideEntries;
        }
        
        /// <summary>
        /// Must run before any draft edit or lookup query, and again whenever the key binding table
        /// changes.
        /// </summary>
        internal static void BuildBindingLookup()
        {
            // Cleared so IDs removed from the table do not survive a rebuild.
            _bindingLookup.Clear();

            foreach (KeyBindingGroup group in Core.ContentDatabase.KeyBindingTableAsset.Table.KeyBindingGroups)
            {
                foreach (KeyBindingInfo keyBindingInfo in group.KeyBindingInfos)
                {
                    InputControlInfo inputControlInfo = keyBindingInfo.InputControlInfo;
                    
                    if (KeyBindingInfo.IsSettingType(keyBindingInfo.Type))
                        continue;
                    
                    if (!inputControlInfo)
                        continue;
                    
                    string id = inputControlInfo.ID;

                    BindingMeta newMeta;
                    
                    // The first row for an ID is kept unless it is not Rebind and a later row is;
                    // for example ReadOnly in group A then Rebind in group B points to B, while
                    // Rebind in A then Rebind in B stays at A.
                    if (_bindingLookup.TryGetValue(id, out BindingMeta existingMeta))
                    {
                        bool existingIsNormal = existingMeta.Info.Type == KeyBindingInfo.InfoType.Rebind;
                        bool newIsNormal = keyBindingInfo.Type == KeyBindingInfo.InfoType.Rebind;

                        // 첫 값이 일반 바인딩이거나 새 값이 일반 바인딩이 아니면 넘어감
                        if (existingIsNormal || !newIsNormal) 
                            continue;

                        // 첫 값이 읽기 전용 && 새 값이 일반 바인딩이면 딕셔너리에 추가
                        newMeta = new BindingMeta(group, keyBindingInfo);
                        _bindingLookup[id] = newMeta;
                    }
                    else
                    {
                        newMeta = new BindingMeta(group, keyBindingInfo);
                        // 첫 값은 무조건 딕셔너리에 추가
                        _bindingLookup[id] = newMeta;
                    }
                }
            }
        }

        /// <summary>
        /// dst is passed by ref but only cleared and filled, never reassigned, so the caller's
        /// dictionary instance is kept.
        /// </summary>
        private static void CopyOverrideEntries(IReadOnlyDictionary<string, OverrideEntry> src, ref Dictionary<string, OverrideEntry> dst)
        {
            // Clearing before the empty check means an empty source leaves the destination empty.
            dst.Clear();
            
            if (src.Count == 0)
                return;
            
            // Each entry is deep-copied, so src and dst never share OverrideEntry objects.
            foreach ((string ID, OverrideEntry overrideEntry) in src)
                dst[ID] = overrideEntry.DeepCopy();
        }

        // 키 바인딩 경로(norm 처리된 경로)
        private static string GetEffectivePath(InputControlInfo inputControlInfo) =>
            NormalizeModifierPath(_draftOverrideEntries.TryGetValue(inputControlInfo.ID, out OverrideEntry draftEntry) ? draftEntry.OverridePath : inputControlInfo.InputControl);

        // shift 등을 제대로 검출하기 위한 보정
        public static string NormalizeModifierPath(string path)
        {
            // Left and right modifiers collapse to the generic key, so "<Keyboard>/LeftShift" and
            // "<Keyboard>/rightShift" both become "<Keyboard>/shift" and compare equal.
            return path
                .Replace("<Keyboard>/LeftShift", "<Keyboard>/shift", StringComparison.OrdinalIgnoreCase)
                .Replace("<Keyboard>/RightShift", "<Keyboard>/shift", StringComparison.OrdinalIgnoreCase)
                
                .Replace("<Keyboard>/LeftCtrl", "<Keyboard>/ctrl", StringComparison.OrdinalIgnoreCase)
                .Replace("<Keyboard>/RightCtrl", "<Keyboard>/ctrl", StringComparison.OrdinalIgnoreCase)
                
                .Replace("<Keyboard>/LeftAlt", "<Keyboard>/alt", StringComparison.OrdinalIgnoreCase)
                .Replace("<Keyboard>/RightAlt", "<Keyboard>/alt", StringComparison.OrdinalIgnoreCase)
                
                .Replace("<Keyboard>", "<Keyboard>", StringComparison.OrdinalIgnoreCase);
        }

        public static bool HasOverrideChange(string id) // UI에서 바인딩이 바뀌었는지 여부 확인
        {
            bool hasDraft = _draftOverrideEntries.TryGetValue(id, out OverrideEntry draft);
            bool hasApplied = _appliedOverrideEntries.TryGetValue(id, out OverrideEntry applied);

            // Neither side has an entry, so both use the default path and nothing changed.
            if (!hasDraft && !hasApplied)
                return false;

            // One side has an override and the other uses the default, which counts as a change.
            if (hasDraft != hasApplied)
                return true;

            // Both have entries, so only a path difference other than letter case counts.
            return !string.Equals(draft.OverridePath, applied.OverridePath, StringComparison.OrdinalIgnoreCase);
        }

        // ID를 통해 그룹과 인포를 받아옴
        public static bool TryGetBindingGroupAndInfo(string id, out KeyBindingGroup group, out KeyBindingInfo info)
        {
            // 룩업 테이블 검사
            if (!string.IsNullOrWhiteSpace(id) && _bindingLookup.TryGetValue(id, out BindingMeta meta))
            {
                group = meta.Group;
                info = meta.Info;
                return true;
            }
            
            // Out values are null on failure, including for a null or whitespace ID, so callers
            // must check the return value.
            group = null;
            info = null;
            return false;
        }

        public static bool IsPendingRebind(string id) => _pendingRebindIds.Contains(id); // 아직 리바인드 되지 않은 ID인지 검사


        // 로드 시 기본 바인딩 상태에서 충돌하는 바인딩 ID 목록을 확인
        public static bool IsLoadConflictCandidate(string id) => _loadConflictCandidateIds.Contains(id);

        // 로드 직후 각 프리셋의 디폴트 오버라이드 경로의 중복을 검사해 충돌 후보군 보관
        public static void InitializeConflictCandidatesFromLoad()
        {
            // Rebuilt fully on each call from the current draft and default paths, so earlier
            // candidates do not carry over.
            _loadConflictCandidateIds.Clear();
            
            foreach (KeyBindingGroup keyBindingGroup in Core.ContentDatabase.KeyBindingTableAsset.Table.KeyBindingGroups)
            {
                // Case-insensitive keys put paths that differ only in letter case into the same
                // bucket.
                Dictionary<string, List<string>> keyBindingPathDict = new(StringComparer.OrdinalIgnoreCase);
                HashSet<string> readOnlyConflictIDs = new();

                // 현재 그룹이 공용이면 다른 그룹들의 일반 바인딩 중 경로가 겹치는 바인딩을 후보군으로 보관
                if (keyBindingGroup.IsCommon)
                {
                    // For the common group, each non-setting common row is compared against every
                    // Rebind row of the other groups, and both IDs of a matching pair become
                    // candidates.
                    foreach (KeyBindingInfo info in keyBindingGroup.KeyBindingInfos)
                    {
                        InputControlInfo commonInfo = info.InputControlInfo;
                        
                        if (KeyBindingInfo.IsSettingType(info.Type))
                            continue;

                        if (!commonInfo)
                            continue;
                        
                        string commonPath = GetEffectivePath(commonInfo);
                        
                        foreach (KeyBindingGroup keyBindingGroupForReadOnly in Core.ContentDatabase.KeyBindingTableAsset.Table.KeyBindingGroups)
                        {
                            if (keyBindingGroupForReadOnly == keyBindingGroup)
                                continue;
                            
                            foreach (KeyBindingInfo readOnlyInfo in keyBindingGroupForReadOnly.KeyBindingInfos)
                            {
                                InputControlInfo readOnlyInputControlInfo = readOnlyInfo.InputControlInfo;
                                
                                // Only Rebind rows of other groups are compared; ReadOnly rows
                                // there never count against common rows.
                                if (readOnlyInfo.Type != KeyBindingInfo.InfoType.Rebind)
                                    continue;
                                
                                if (!readOnlyInputControlInfo)
                                    continue;
                                
                                string compareReadOnlyPath = GetEffectivePath(readOnlyInputControlInfo);
                                
                                if (string.Equals(commonPath, compareReadOnlyPath, StringComparison.OrdinalIgnoreCase))
                                {
                                    readOnlyConflictIDs.Add(commonInfo.ID);
                                    readOnlyConflictIDs.Add(readOnlyInputControlInfo.ID);
                                }
                            }
                        }
                    }
                }
                
                // Every group, common or not, also buckets its own rows by effective path to find
                // collisions inside the group.
                foreach (KeyBindingInfo info in keyBindingGroup.KeyBindingInfos)
                {
                    InputControlInfo inputControlInfo = info.InputControlInfo;
                    
                    if (KeyBindingInfo.IsSettingType(info.Type))
                        continue;

                    if (!inputControlInfo)
                        continue;
                    
                    string id = inputControlInfo.ID;
                    string path = GetEffectivePath(inputControlInfo);

                    if (!keyBindingPathDict.ContainsKey(path))
                        keyBindingPathDict.Add(path, new List<string>());

                    keyBindingPathDict[path].Add(id);
                }

                foreach (var (path, ids) in keyBindingPathDict)
                {
                    // A bucket with one ID is not a collision; two IDs at the same path in one
                    // group both become candidates.
                    if (ids.Count < 2)
                        continue;

                    _loadConflictCandidateIds.UnionWith(ids); // 중복 시 후보군
                }

                _loadConflictCandidateIds.UnionWith(readOnlyConflictIDs); // 공용 바인딩과 다른 그룹 바인딩의 경로가 겹칠 시 후보군
            }

            // Set true only when at least one candidate was found; this method never clears it
            // once candidates are pruned later.
            IsLoadConflictResolutionActive = _loadConflictCandidateIds.Count > 0;
        }

        private static void RefreshConflictCandidatesAffectedBy()
        {
            // Nothing to prune, which also skips the table scans when no load conflicts exist.
            if (_loadConflictCandidateIds.Count == 0)
                return;
            
            // Iterates over a copy because removing from a HashSet while enumerating it throws
            // InvalidOperationException.
            foreach (string id in new List<string>(_loadConflictCandidateIds))
            {
                // Pending IDs must be rebound anyway, so they no longer need to be flagged as load
                // conflicts.
                if (_pendingRebindIds.Contains(id))
                {
                    _loadConflictCandidateIds.Remove(id);
                    continue;
                }

                // Removed once its effective path no longer collides in the current draft.
                if (!IsStillConflictCandidate(id))
                    _loadConflictCandidateIds.Remove(id);
            }
        }

        // 드래프트에 등록된 값에서 중복되지 않은 ID면 후보에서 빠짐
        private static bool IsStillConflictCandidate(string targetId)
        {
            // Collects every row of the target ID with its group and effective path, then reports
            // true if any of those paths still collides with a non-pending row either within the
            // same group or across the common and individual boundary.
            var tableAsset = Core.ContentDatabase.KeyBindingTableAsset.Table;
            
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            List<(KeyBindingGroup Group, string Path)> groupAndPathList = new();
            
            foreach (KeyBindingGroup group in tableAsset.KeyBindingGroups)
            {
                foreach (KeyBindingInfo info in group.KeyBindingInfos)
                {
                    InputControlInfo inputControlInfo = info.InputControlInfo;
                    
                    if (KeyBindingInfo.IsSettingType(info.Type))
                        continue;

                    if (!inputControlInfo)
                        continue;
                    
                    // Ordinal comparison here, unlike the case-insensitive path comparisons below.
                    if (!string.Equals(inputControlInfo.ID, targetId, StringComparison.Ordinal))
                        continue;
                    
                    string path = GetEffectivePath(inputControlInfo);
                    
                    // Rows without a path cannot collide and are left out.
                    if (string.IsNullOrEmpty(path))
                        continue;

                    groupAndPathList.Add((group, path));
                }
            }

            // An ID with no usable rows is logged and reported as resolved, so the caller removes
            // it from the candidates.
            if (groupAndPathList.Count == 0)
            {
                Debug.LogError($"[{nameof(InputSettingsSetter)}] {targetId}를 포함하는 항목을 찾을 수 없습니다.", tableAsset);
                return false;
            }

            foreach ((KeyBindingGroup group, string path) in groupAndPathList)
            {
                // The count includes the target's own row, so reaching 2 means at least one other
                // row in the group shares the path; for example, the target plus one other row
                // gives 2 and returns true.
                int conflict = 0;
                
                foreach (KeyBindingInfo info in group.KeyBindingInfos)
                {
                    InputControlInfo inputControlInfo = info.InputControlInfo;
                    
                    if (KeyBindingInfo.IsSettingType(info.Type))
                        continue;

                    if (!inputControlInfo)
                        continue;
                    
                    if (_pendingRebindIds.Contains(inputControlInfo.ID))
                        continue;

                    string comparePath = GetEffectivePath(inputControlInfo);

                    if (!comparer.Equals(comparePath, path))
                        continue;

                    // Stops at the second match, since one collision is enough to keep the
                    // candidate.
                    if (++conflict >= 2)
                        return true;
                }

                // A common row collides with Rebind rows of any non-common group, mirroring the
                // pairing in InitializeConflictCandidatesFromLoad.
                if (group.IsCommon)
                {
                    foreach (KeyBindingGroup otherGroup in tableAsset.KeyBindingGroups)
                    {
                        if (otherGroup.IsCommon)
                            continue;

                        foreach (KeyBindingInfo info in otherGroup.KeyBindingInfos)
                        {
                            InputControlInfo inputControlInfo = info.InputControlInfo;
                            
                            if (info.Type != KeyBindingInfo.InfoType.Rebind)
                                continue;

                            if (!inputControlInfo)
                                continue;

                            string compareId = inputControlInfo.ID;
                            
                            if (compareId == targetId)
                                continue;
                            
                            if (_pendingRebindIds.Contains(inputControlInfo.ID))
                                continue;

                            string comparePath = GetEffectivePath(inputControlInfo);

                            if (comparer.Equals(comparePath, path))
                                return true;
                        }
                    }
                }
                else
                {
                    // An individual row is checked against the first common group's non-setting
                    // rows; First throws if the table has no common group.
                    foreach (KeyBindingInfo info in tableAsset.KeyBindingGroups.First(x => x.IsCommon).KeyBindingInfos)
                    {
                        InputControlInfo inputControlInfo = info.InputControlInfo;
                        
                        if (KeyBindingInfo.IsSettingType(info.Type))
                            continue;

                        if (!inputControlInfo)
                            continue;

                        if (inputControlInfo.ID == targetId)
                            continue;
                        
                        if (_pendingRebindIds.Contains(inputControlInfo.ID))
                            continue;

                        string comparePath = GetEffectivePath(inputControlInfo);

                        if (comparer.Equals(comparePath, path))
                            return true;
                    }
                }
            }

            // No collision was found for any of the target's rows.
            return false;
        }

        /// <summary>
        /// Result codes carried in DraftResult.Result by TrySetDraft.
        /// </summary>
        public enum DraftEvalResult
        {
            /// <summary>
            /// The ID is missing from the lookup, or its lookup group was not among the scanned
            /// non-common groups.
            /// </summary>
            NotFound,
            Ok,
            /// <summary>
            /// The edit displaces IDs in non-common groups; the draft changes only when
            /// FinalizeStep is invoked.
            /// </summary>
            NeedsConfirm,
            /// <summary>
            /// A common edit met a read-only conflict in a common group, or an individual edit
            /// matched any row in the common group.
            /// </summary>
            BlockedByCommonConflict,
            /// <summary>
            /// Read-only rows of the edited ID conflict; ReadOnlyConflictIDs lists the blocking
            /// IDs.
            /// </summary>
            BlockedByReadOnlyConflict,
            /// <summary>
            /// The current group's scan found a blocking match; its IDs are returned in
            /// ReadOnlyConflictIDs.
            /// </summary>
            BlockedByCurrentGroupReadOnlyConflict
        }
    }
}
