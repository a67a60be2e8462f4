/*
 * Loads and saves a configured set of ISaveSession components, each at one chosen Unity lifecycle
 * point. Every lifecycle callback goes through LoadWithTiming or SaveWithTiming, and these act
 * only when the callback matches the configured timing.
 */
using TalviNex.Save;
using NaughtyAttributes;
using NodeCanvas.Framework;
using UnityEngine;

namespace TalviNex
{
    public class AutoSaveApplier : MonoBehaviour
    {
        /// <summary>
        /// An entry may be destroyed or may not implement ISaveSession; both loops skip such
        /// entries instead of failing.
        /// </summary>
        [SerializeField, RequireInterface(typeof(ISaveSession))]
        private UnityEngine.Object[] _savables;
        
        [SerializeField]
        private LoadTiming _loadTiming = LoadTiming.OnEnable;
        /// <summary>
        /// If this field is left unassigned, it takes the enum's first value, OnDisable.
        /// </summary>
        [SerializeField]
        private SaveTiming _saveTiming;
        
        public enum LoadTiming { Awake, OnEnable, Start }
        public enum SaveTiming { OnDisable, OnDestroy }
        
        private void Awake() => LoadWithTiming(LoadTiming.Awake);
        private void OnEnable() => LoadWithTiming(LoadTiming.OnEnable);
        private void Start() => LoadWithTiming(LoadTiming.Start);

        private void OnDisable() => SaveWithTiming(SaveTiming.OnDisable);
        private void OnDestroy() => SaveWithTiming(SaveTiming.OnDestroy);

        private void LoadWithTiming(LoadTiming timing)
        {
            // OnEnable fires again each time the object is re-enabled, so with that timing the
            // load repeats; Awake and Start run only once.
            if (_loadTiming == timing)
            {
                // Unity calls OnEnable before Start, so with Start timing an attached GraphOwner
                // set to activate on OnEnable has already started before this load, which is why
                // it is restarted afterwards.
                LoadAllSynchronous();
                
                // Load Scene 직후 바로 켜지는게 아닌 다음 프레임에 생존되는 오브젝트
                // 첫 다이얼로그가 잘 재생안되는 현상을 완화 할 수 있는 방법
                // 다만 FirstActivation이 OnEnable인 경우에 템포 차이로 인해 살짝 오작동하니 방지
                if (timing == LoadTiming.Start && TryGetComponent(out GraphOwner graphOwner) &&
                    graphOwner.firstActivation == GraphOwner.FirstActivation.OnEnable)
                    graphOwner.RestartBehaviour();
            }
        }

        private void SaveWithTiming(SaveTiming timing)
        {
            if (_saveTiming == timing)
                SaveAllSynchronous();
        }
        
        /// <summary>
        /// The Load and Save buttons appear in the inspector and work only in play mode.
        /// </summary>
        [Button("Load", EButtonEnableMode.Playmode)]
        private void LoadAllSynchronous()
        {
            foreach (Object savableObject in _savables)
            {
                if (!savableObject)
                    continue;

                if (savableObject is ISaveSession savable)
                    savable.Load();
            }
        }

        [Button("Save", EButtonEnableMode.Playmode)]
        private void SaveAllSynchronous()
        {
            foreach (Object savableObject in _savables)
            {
                if (!savableObject)
                    continue;
                
                if (savableObject is ISaveSession savable)
                    savable.Save();
            }
        }

        /// <summary>
        /// LoadedScenesSaver calls this public entry to save regardless of the configured save
        /// timing.
        /// </summary>
        public void StartSaveAllSynchronous() => SaveAllSynchronous();
    }
}
