/*
 * Runs one spawn point. TrySpawn checks its configuration, then either restores objects from saved
 * data or picks a free spot and spawns once a save slot is ready. Spawn results pass through the
 * serialized SpawnProcess and are registered with the slot manager and the spot selector. They
 * then go to a coroutine that initializes NodeCanvas graphs on inactive objects before raising
 * OnSpawnSucceded. While that coroutine runs, _queuedSpawnProcess acts as a lock that makes
 * TrySpawn return at once. Disappearances come back through OnSpawnedObjectDisappeared, which
 * frees the slot and the spot and lowers the counter.
 */
using NodeCanvas.Framework;
using TalviNex.Time;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class Spawner : MonoBehaviour
    {
        #region Fields

        [SerializeReference, SubclassSelector]
        private SpawnProcess _spawnProcess;

        [SerializeField]
        private SpawnerType _spawnerType;

        [SerializeField]
        private SpawnConditionGroup _spawnFirstConditionGroup;

        [SerializeField]
        private SpawnConditionGroup _spawnConditionGroup;
        /// <summary>
        /// The group actually passed to the spawn process; it switches between the first-spawn
        /// group and the default group.
        /// </summary>
        private SpawnConditionGroup _appliedConditionGroup;

        [SerializeField]
        private SpawnData _spawnData;

        /// <summary>
        /// Number of save slots given to the data manager; it is also passed to
        /// VariableDataForSpawner when that is created.
        /// </summary>
        [SerializeField]
        private int _maxSpawnCount;

        [SerializeField]
        private GameTime _respawnCooldown;
        /// <summary>
        /// _respawnCooldown 대용
        /// </summary>
        public GameTime RespawnCooldown
        {
            get => _respawnCooldown;
            set => _respawnCooldown = value;
        }

        [SerializeField]
        private SpotSelector _spawnableSpotSelector;

        [SerializeField]
        private SpawnerDataSaver _saver;

        /// <summary>
        /// When set, saved data from before the game day's cutoff is discarded; see
        /// SpawnWithSavedData.
        /// </summary>
        [SerializeField]
        private bool _respawnOnMoreThanOneDayPasses;

        [Header("생성물 스폰")]
        public UnityEvent<SpawnResultsContainer> OnSpawnSucceded
            = new UnityEvent<SpawnResultsContainer>();
        public UnityEvent OnNotingToSpawn
            = new UnityEvent();
        public event Action OnIgnoreSaveData;
        /// <summary>
        /// True when the most recent ExecuteSpawnProcess call that produced results was a load from
        /// saved data.
        /// </summary>
        public bool IsLoadSpawn { get; private set; }

        private SpawnedObjectDataManager _spawnedObjectDataManager;
        public SpawnedObjectDataManager SpawnedObjectDataManager => _spawnedObjectDataManager;

        private VariableDataForSpawner _variableDataForSpawner;

        /// <summary>
        /// The running FinalizeSpawnAsync coroutine. While it is non-null, TrySpawn refuses to
        /// start another spawn.
        /// </summary>
        private Coroutine _queuedSpawnProcess;
        /// <summary>
        /// Set by SetFirstSpawn and cleared after the next spawn attempt that has no saved data.
        /// </summary>
        private bool _isFirstSpawn;
        #endregion

        #region Methods

        /// <summary>
        /// Drops the slot manager and spawn counter so the next TrySpawn rebuilds them through
        /// CatchExceptions, and frees every spot.
        /// </summary>
        public void Reset()
        {
            _spawnedObjectDataManager = null;
            _variableDataForSpawner = null;
            _spawnableSpotSelector.ReleaseAllSpots();
        }
        /// <summary>
        /// Stops the finalize coroutine and clears the lock, so a later TrySpawn is not blocked by
        /// a coroutine that will never finish.
        /// </summary>
        private void OnDisable()
        {
            if (_queuedSpawnProcess != null)
            {
                StopCoroutine(_queuedSpawnProcess);
            }
            _queuedSpawnProcess = null;
        }
        /// <summary>
        /// Releases the spawn lock. It is called at each exit of FinalizeSpawnAsync and does
        /// nothing when no lock is held.
        /// </summary>
        private void UnlockSpawnProcess()
        {
            if (_queuedSpawnProcess == null)
            {
                return;
            }

            StopCoroutine(_queuedSpawnProcess);
            _queuedSpawnProcess = null;
        }

        /// <summary>
        /// Spot의 전환을 시도하며 기존 스팟이 모두 비었도록 처리합니다.
        /// </summary>
        /// <param name="spawnedObject">생성물</param>
        /// <param name="targetSpot">목표 스팟</param>
        public bool ChangeSpawnedSpot(NewSpawnedObject spawnedObject, SelectableSpot targetSpot)
        {
            if (spawnedObject == null)
            {
                Debug.LogError("[스포너] 입력받은 생성물이 null입니다.", this);
                return false;
            }
            if (targetSpot == null)
            {
                Debug.LogError("[스포너] 입력받은 목표 스팟이 null입니다.", this);
                return false;
            }

            var spotSelector = _spawnableSpotSelector;

            // Release comes before occupy, so moving an object to the spot it already holds leaves
            // that spot occupied.
            spotSelector.ReleaseSpotAtIndex(spawnedObject.SpotIndex);
            var newIndex = spotSelector.GetIndexOfInputSpot(targetSpot);
            spawnedObject.SpotIndex = newIndex;
            spotSelector.OccupySpotAtIndex(newIndex);
            return true;
        }

        /// <summary>
        /// The first spawn uses the first-spawn group when one is assigned. After that attempt,
        /// TrySpawn switches to the default group.
        /// </summary>
        public void SetFirstSpawn()
        {
            _appliedConditionGroup = _spawnFirstConditionGroup != null ? _spawnFirstConditionGroup : _spawnConditionGroup;
            _isFirstSpawn = true;
        }
        private void SetDefaultSpawn()
        {
            // A missing default group keeps the current group; CatchExceptions throws on the next
            // attempt anyway.
            if (_spawnConditionGroup != null)
            {
                _appliedConditionGroup = _spawnConditionGroup;
            }
            _isFirstSpawn = false;
        }

        public void TrySpawn(bool updateCurrentCount)
        {
            // A finalize coroutine that is still running blocks new attempts entirely, without
            // raising OnNotingToSpawn.
            if (_queuedSpawnProcess != null)
            {
                return;
            }

            // Throws if the condition group or spawn object is missing, and lazily creates the
            // slot manager and counter used below.
            CatchExceptions();

            // Saved data takes priority over a normal spawn; when it exists, this call never
            // selects a spot.
            if (_saver.TryGetSpawnerSavedData(out var savedData))
            {
                SpawnWithSavedData(savedData);
                // 저장한 데이터 사용 후 삭제
                _saver.DeleteSavedData();
            }
            else
            {
                bool isSpotSelected;
                // The spot is selected up front and & does not short-circuit, so the slot check
                // also runs when no spot was found.
                var spot = _spawnableSpotSelector.SelectSpot();
                isSpotSelected = spot != null;

                if (CheckRespawnCycle()
                    & isSpotSelected)
                {
                    Spawn(spot, updateCurrentCount);
                    if (_isFirstSpawn)
                    {
                        SetDefaultSpawn();
                    }
                }
                else
                {
                    // A failed first attempt also switches to the default group, but it stays
                    // silent and raises no OnNotingToSpawn.
                    if (_isFirstSpawn)
                    {
                        SetDefaultSpawn();
                        return;
                    }
                    OnNotingToSpawn?.Invoke();
                }
            }
        }

        private bool CheckRespawnCycle()
        {
            // True when some save slot is empty and its cooldown has passed.
            return _spawnedObjectDataManager.GetAvailableIndex(RespawnCooldown) >= 0;
        }

        private void SpawnWithSavedData(SpawnerSaveData data)
        {
            // Judges whether saved data is too old, using 02:00 of the game day as the cutoff. At
            // 09:00 on day D, data saved at 01:30 on day D is stale. At 01:00 on day D, data saved
            // at 01:00 on day D-1 is stale. From 03:00 to 07:59 neither clause can hold, so saved
            // data is kept.
            bool IsUnavailableSaveData()
            {
                var currentDateTime = TimeManager.CurrentTime;
                var savedDateTime = data.SavedDateTime;

                var cutoffTime = new GameDateTime(
                    currentDateTime.Year,
                    currentDateTime.Month,
                    currentDateTime.Day,
                    2, 0, 0);

                var yesterdayCutoffTime = TimeManager.CurrentTime.AddDays(-1);
                var yesterdayAdjustedCutoffTime = new GameDateTime(
                    yesterdayCutoffTime.Year,
                    yesterdayCutoffTime.Month,
                    yesterdayCutoffTime.Day,
                    2, 0, 0);

                // 오늘 8시 이후이며 데이터의 날짜가 2시 이전인 경우
                // 또는 오늘 2시 이전이며 데이터의 날짜가 전 날 2시 이전인 경우
                return (savedDateTime.Year > 1
                    && currentDateTime.Hour >= 8
                    && savedDateTime <= cutoffTime)
                    ||
                    (currentDateTime.Hour <= 2
                    && savedDateTime < yesterdayAdjustedCutoffTime);
            }

            if (data == null)
            {
                return;
            }

            if (_respawnOnMoreThanOneDayPasses && IsUnavailableSaveData())
            {
                // Returning here still lets TrySpawn delete the saved data, so the data is
                // discarded and nothing spawns on this call.
                OnIgnoreSaveData?.Invoke();
                return;
            }

            // 데이터(true/false) 쓰기
            _spawnedObjectDataManager.SpawnedObjectDatas = data.SpawnedObjectDatas;

            // Results from every restored entry are collected so that one coroutine finalizes them
            // together.
            var spawnResults = new System.Collections.Generic.List<SpawnResult>();
            foreach (var detailedData in data.DetailedDatas)
            {
                if (detailedData == null)
                {
                    Debug.LogError("[Spawner] 세이브 데이터의 세부 정보를 통해 스폰을 시도하려 했으나, 유효하지 않은 데이터가 있어 건너뛰었습니다.", gameObject);
                    continue;
                }

                // 추가 스폰물을 제외한 스폰물들을 리스폰
                if (!detailedData.IsAdditional)
                {
                    // Each entry is respawned at its saved spot and position and keeps its saved
                    // slot index.
                    var spawnProcessData = CreateSpawnProcessDataForLoad(detailedData);
                    var results = ExecuteSpawnProcess(spawnProcessData, detailedData);
                    if (results is null)
                    {
                        // 스폰물 개체가 생성되지 않은 경우 PoolIndex에 있는 데이터를 '사라진 상태'로 초기화하여 다시 스폰될 수 있도록 함.
                        if (!detailedData.IsAdditional)
                        {
                            _spawnedObjectDataManager.SpawnedObjectDatas[detailedData.PoolIndex].Disappeared = true;
                            _spawnedObjectDataManager.SpawnedObjectDatas[detailedData.PoolIndex].DisappearedTime = default;
                        }
                    }
                    else
                    {
                        spawnResults.AddRange(results);
                    }
                }
            }

            if (spawnResults.Count > 0)
            {
                _queuedSpawnProcess = StartCoroutine(FinalizeSpawnAsync(spawnResults.ToArray()));
            }
            else
            {
                OnNotingToSpawn?.Invoke();
            }
        }

        /// <param name="spawnResults">후처리할 스폰 결과 목록</param>
        private IEnumerator FinalizeSpawnAsync(SpawnResult[] spawnResults)
        {
            // taskCount is shared with the local ActivateGraphOwner routines, each of which
            // decrements it exactly once. Success is raised only if every spawned object still
            // exists and is active after all graphs finish.
            var taskCount = 0;

            foreach (var spawnResult in spawnResults)
            {
                var spawnedObject = spawnResult.SpawnedObject;

                // Objects that are already active, or that have no GraphOwner, need no graph work
                // but still count in the final check.
                if (!spawnedObject.activeSelf
                    && spawnedObject.TryGetComponent<GraphOwner>(out var graphOwner))
                {
                    taskCount++;
                    // Each started routine runs until its first yield before this loop continues,
                    // and it may finish at once if the graph is already initialized.
                    StartCoroutine(ActivateGraphOwner(graphOwner));
                }
            }
            // 액션들을 수행해야 하는 개체의 수가 0일 경우 즉시 처리한다.
            if (taskCount == 0)
            {
                OnSpawnSucceded.Invoke(new SpawnResultsContainer(spawnResults));
                // This branch runs inside StartCoroutine, before the caller stores the lock; the
                // unlock waits a frame so it finds the lock to release.
                yield return null;
                UnlockSpawnProcess();
                yield break;
            }

            Debug.Log($"[스포너] {taskCount}개의 그래프 초기화 작업 시작", this);

            // 액션들이 전부 수행될 때까지 짐벌
            yield return new WaitUntil(() => !this || taskCount == 0);

            // 수행하다가 잘못되었을 때 UI에 데이터가 뜨지 않도록, 
            // 수용되지 않는 예외에 UI에 데이터를 제공하지 않도록 조건 추가
            if (!this)
            {
                UnlockSpawnProcess();
                yield break;
            }

            // A spawned object that was destroyed or left inactive during graph setup cancels the
            // success event.
            if (spawnResults.Any(result =>
                !result.SpawnedObject || !result.SpawnedObject.activeSelf))
            {
                Debug.LogError("[스포너] 스폰한 개체의 그래프를 모두 초기화 하는 데 실패했습니다.", this);
                UnlockSpawnProcess();
                yield break;
            }

            // UI에 데이터를 제공할 수 있는 상태로 변경
            OnSpawnSucceded.Invoke(new SpawnResultsContainer(spawnResults));

            UnlockSpawnProcess();
            yield break;

            // 그래프가 실행되도록 처리
            IEnumerator ActivateGraphOwner(GraphOwner graphOwner)
            {
                // The names are captured up front so the logs still work after the spawner or the
                // owner is destroyed.
                var spawnerName = name;
                var graphOwnerName = graphOwner.name;

                // 이미 초기화 된 경우 건너뜀
                if (graphOwner.initialized)
                {
                    Debug.Log($"[스포너] '{spawnerName}/{graphOwnerName}' 그래프 초기화 건너뜀", graphOwner.gameObject);
                    taskCount--;
                    yield break;
                }

                // 이루틴 시작
                Debug.Log($"[스포너] '{spawnerName}/{graphOwnerName}' 그래프 초기화 중...", graphOwner.gameObject);
                // Initialization is waited on below rather than assumed to be complete once
                // Initialize returns.
                graphOwner.firstActivation = GraphOwner.FirstActivation.Async;
                // 그래프 초기화
                graphOwner.Initialize();

                // The wait also ends if the spawner or the owner is destroyed, so the shared count
                // still drops.
                yield return new WaitUntil(() => !this || !graphOwner || graphOwner.initialized);
                if (!graphOwner)
                {
                    Debug.LogWarning($"[스포너] '{spawnerName}/{graphOwnerName}' 그래프를 초기화 하는 도중에 소유자가 파괴되었습니다.", this);
                }
                else
                {
                    Debug.Log($"[스포너] '{spawnerName}/{graphOwnerName}' 그래프 초기화 완료", graphOwner.gameObject);
                    // The object is activated only after its graph is ready, and then its
                    // behaviour is started.
                    graphOwner.gameObject.SetActive(true);
                    graphOwner.StartBehaviour();
                }

                taskCount--;
                yield break;
            }
        }

        private void Spawn(SelectableSpot spot, bool updateCurrentCount)
        {
            var spawnProcessData = CreateSpawnProcessData(spot, updateCurrentCount);
            var results = ExecuteSpawnProcess(spawnProcessData);
            // Null or empty results raise OnNotingToSpawn; otherwise the lock is set from the
            // coroutine started here.
            if (results is null || results.Length <= 0)
            {
                OnNotingToSpawn?.Invoke();
            }
            else
            {
                _queuedSpawnProcess = StartCoroutine(FinalizeSpawnAsync(results));
            }
        }

        private SpawnResult[] ExecuteSpawnProcess(SpawnProcessData data, SpawnedObjectDetailedData detailedData = null)
        {
            var isLoad = detailedData != null;
            var results = _spawnProcess.Execute(data, isLoad);
            if (results == null)
            {
                return null;
            }

            // IsLoadSpawn and the slot and spot bookkeeping are updated only when the process
            // produced results.
            IsLoadSpawn = isLoad;
            UpdateSpawnedObjectData(results, detailedData);
            return results;
        }

        /// <summary>
        /// 생성물을 필요로 하는 관리자들의 데이터를 업데이트합니다.
        /// 
        /// 스폰 후 반환되는 SpawnResult[]를 바탕으로 업데이트해야 합니다.
        /// </summary>
        private void UpdateSpawnedObjectData(
            SpawnResult[] results,
            SpawnedObjectDetailedData detailedData = null)
        {
            // Marks the spot as taken and returns its index, which is stored on the spawned object
            // so the spot can be released later.
            int OccupySpot(SpotSelector spotSelector, SelectableSpot spot)
            {
                var index = spotSelector.GetIndexOfInputSpot(spot);
                spotSelector.OccupySpotAtIndex(index);
                return index;
            }

            foreach (var result in results)
            {
                var spotIndex = OccupySpot(_spawnableSpotSelector, result.SpawnedSpot);

                // When detailedData is present, the manager reuses the saved slot instead of
                // claiming a new one.
                _spawnedObjectDataManager
                .UpdateData(
                    result,
                    _spawnData,
                    spotIndex,
                    RespawnCooldown,
                    OnSpawnedObjectDisappeared,
                    detailedData);
            }
        }

        private SpawnProcessData CreateSpawnProcessData(SelectableSpot spot, bool updateCurrentCount)
        {
            return new SpawnProcessData(
                _variableDataForSpawner,
                _appliedConditionGroup,
                _spawnData,
                spot,
                transform,
                updateCurrentCount);
        }
        private SpawnProcessDataForLoad CreateSpawnProcessDataForLoad(SpawnedObjectDetailedData data)
        {
            // The saved spot index is turned back into a spot, so the selector's spot order must
            // match the order used when saving.
            SelectableSpot spot = _spawnableSpotSelector.GetSpotOfInputIndex(data.SpotIndex);

            return new SpawnProcessDataForLoad(
                _variableDataForSpawner,
                _appliedConditionGroup,
                _spawnData,
                spot,
                data.Position,
                transform,
                !data.IsAdditional,
                data.IsUnique,
                data.IsAdditional,
                data.IsDrawn);
        }

        /// <summary>
        /// While counter data exists, the counter is decremented for every disappearance, including
        /// additional objects. Spots are released only for a non-negative index.
        /// </summary>
        private void OnSpawnedObjectDisappeared(NewSpawnedObject spawnedObject, GameDateTime disappearedTime)
        {
            // Null-conditional because Reset may have dropped the manager while objects were still
            // alive.
            _spawnedObjectDataManager?.GetDisappearedTime(spawnedObject, disappearedTime);

            if (spawnedObject.SpotIndex >= 0)
            {
                _spawnableSpotSelector.ReleaseSpotAtIndex(spawnedObject.SpotIndex);
            }

            if (_variableDataForSpawner != null)
            {
                _variableDataForSpawner.CurrentNumberOfSpawnObjects--;
            }
        }

        private void CatchExceptions()
        {
            // A default group is required even if a first-spawn group exists, because it is the
            // fallback after the first attempt.
            if (_spawnConditionGroup == null)
            {
                throw new Exception("[Spawner] 스폰을 위한 SpawnConditionGroup이 입력되지 않았습니다.");
            }
            if (_appliedConditionGroup == null)
            {
                _appliedConditionGroup = _spawnConditionGroup;
            }
            if (!_spawnData || _spawnData.SpawnObject == null)
            {
                throw new Exception("[Spawner] 스폰될 오브젝트가 입력되지 않았습니다.");
            }
            // The slot manager and the counter are built on first use and again after Reset.
            if (_spawnedObjectDataManager == null)
            {
                _spawnedObjectDataManager = new SpawnedObjectDataManager();
                _spawnedObjectDataManager.Initialize(_maxSpawnCount, _spawnerType);
            }
            if (_variableDataForSpawner == null)
            {
                _variableDataForSpawner = new VariableDataForSpawner(_maxSpawnCount);
            }
        }
        #endregion
    }
}
