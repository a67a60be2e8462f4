/*
 * Spawns the adopted cat in this scene when today's schedule places it here for the current letter
 * time, keeping at most one instance per spawner. It checks on Start, when cat data finishes
 * loading and at the start of each sleep fade-in, and despawns first when the schedule has moved
 * elsewhere. A cat that already exists is restarted instead of created again. The public methods
 * let other code show, hide or move it.
 */
using System;
using System.Collections;
using NaughtyAttributes;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Cat
{
    public class AdoptedCatSpawner : MonoBehaviour
    {
        [SerializeField, ReadOnly] internal string _sceneName;
        [SerializeField] internal global::NodeCanvas.StateMachines.FSM _catFirstSchedule;

        public Action OnCreate;

        private AdoptedCatScheduleManager _adoptedCatScheduleManager;
        private GameObject _spawnedCat;

        private void OnValidate()
        {
            // Records the owning scene's name in the editor; CanSpawnAtCurrentScene compares the
            // scheduled scene against this value.
            _sceneName = gameObject.scene.name;
        }

        private void Start()
        {
            if (_adoptedCatScheduleManager == null)
            {
                _adoptedCatScheduleManager = GameplayIngredients.Manager.Get<AdoptedCatScheduleManager>();
            }

            if (!CatDataManager.HasAdoptedCat)
            {
                return;
            }

            TrySpawn();
        }

        private void OnEnable()
        {
            // The && in TryDespawn short-circuits while no cat exists, so this can run before
            // Start has fetched the manager without touching it.
            TryDespawn();

            SleepCoroutineEvent.Coroutine_OnBeginFadeIn += TryCreateCatWhileSleep;
            CatDataManager.OnLoaded += TrySpawn;
        }

        private void OnDisable()
        {
            SleepCoroutineEvent.Coroutine_OnBeginFadeIn -= TryCreateCatWhileSleep;
            CatDataManager.OnLoaded -= TrySpawn;
        }

        private IEnumerator TryCreateCatWhileSleep()
        {
            TryDespawn();
            TrySpawn();
            yield break;
        }

        private void TrySpawn()
        {
            // An existing cat is kept: its state machine is restarted, it is told it was created
            // again and it gets the first schedule, so OnCreate fires on both paths.
            if (_spawnedCat != null)
            {
                _spawnedCat.GetComponent<global::NodeCanvas.StateMachines.FSMOwner>().RestartBehaviour();
                _spawnedCat.GetComponent<CatController>().OnCreated();
                _spawnedCat.GetComponent<CatController>().SendFirstCatScheduleToFSM(_catFirstSchedule);
                OnCreate?.Invoke();
                return;
            }

            if (!CanSpawnAtCurrentScene())
            {
                return;
            }

            Spawn();
            OnCreate?.Invoke();
        }

        public bool CanSpawnAtCurrentScene()
        {
            if (!CatDataManager.HasAdoptedCat)
            {
                return false;
            }

            string currentTimeInSelectedLetterTimeSet = _adoptedCatScheduleManager.GetCurrentTimeInSelectedLetterTimeSet();
            if (string.IsNullOrEmpty(currentTimeInSelectedLetterTimeSet))
            {
                // Only logs; the lookup still runs with the empty letter time, and the method
                // returns false when no scene is found.
                Debug.LogError($"[{nameof(AdoptedCatSpawner)}] {TimeManager.CurrentTime.TimeOfDay} 에 맞는 {nameof(LetterTime)} 이 존재하지 않습니다.", this);
            }
            
            string selectedScene = _adoptedCatScheduleManager.GetCurrentLetterTimeSelectedScene(currentTimeInSelectedLetterTimeSet);
            if (string.IsNullOrEmpty(selectedScene))
            {
                return false;
            }

            // True only when the scheduled scene is exactly the scene this spawner was saved in.
            if (selectedScene != _sceneName)
            {
                return false;
            }

            return true;
        }

        private void Spawn()
        {
            CatDataAsset catDataAsset = CatDataManager.GetAdoptedCatDataAsset();
            
            // The cat is placed at the spawner's position under the scene root, and the data asset
            // is assigned before OnCreated so the controller sees it.
            GameObject catGameObject = Instantiate(catDataAsset.CatPrefab, transform.position, Quaternion.identity, transform.root);
            CatController catController = catGameObject.GetComponent<CatController>();
            catController.CatDataAsset = catDataAsset;
            catController.OnCreated();
            catController.SendFirstCatScheduleToFSM(_catFirstSchedule);
            _spawnedCat = catGameObject;
        }

        private void TryDespawn()
        {
            if (_spawnedCat != null && !CanSpawnAtCurrentScene())
            {
                Destroy(_spawnedCat);
                _spawnedCat = null;
            }
        }

        public void ActiveCat()
        {
            if (_spawnedCat != null)
            {
                _spawnedCat.SetActive(true);
                // Reactivation sends a null first schedule, unlike spawning, which sends
                // _catFirstSchedule.
                _spawnedCat.GetComponent<CatController>().SendFirstCatScheduleToFSM(null);
            }
        }

        public void InactiveCat()
        {
            if (_spawnedCat != null)
            {
                _spawnedCat.SetActive(false);
            }
        }

        public void ResetCatPosition()
        {
            if (_spawnedCat != null)
            {
                _spawnedCat.transform.parent = transform.root;
                _spawnedCat.transform.position = transform.position;
            }
        }
        
        public void MoveCatPosition(Vector3 position, Transform parentTransform = null)
        {
            if (_spawnedCat != null)
            {
                // A null parent falls back to the scene root, matching ResetCatPosition.
                _spawnedCat.transform.parent = parentTransform == null ? transform.root : parentTransform;
                _spawnedCat.transform.position = position;
            }
        }
    }
}
