/*
 * Marks the puzzle solved once every connected SignalGate reports completion. It then pauses
 * in-level things, makes its DisappearGroup vanish, resumes and raises the solved event. While
 * enabled it listens to each gate's open-completed event. It saves and loads its solved flag under
 * a key built from a prefix and its unique ID, and on loading a solved state it removes the group
 * instantly and raises the load event instead.
 */
using System.Linq;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class SignalPuzzleManager : MonoBehaviour, ISaveSession
    {
        [System.Serializable]
        public class SaveData
        {
            public bool IsSolved;
        }

        [SerializeField, NaughtyAttributes.Label("연결된 문")]
        private SignalGate[] _connectedSignalGates;

        [SerializeField]
        private DisappearGroup _disappearGroup;

        [FormerlySerializedAs("_onSolvedPuzzle")]
        [SerializeField, NaughtyAttributes.Label("퍼즐 완료됐을 때")]
        private UnityEvent<SignalPuzzleManager> _onPuzzleSolved;

        [FormerlySerializedAs("Every_onSolvedPuzzle")]
        [SerializeField, NaughtyAttributes.Label("완료된 퍼즐을 불러올 때")]
        private UnityEvent<SignalPuzzleManager> _onLoadSolvedPuzzle;

        private bool _isSolved;

        private const string SAVE_KEY_PREFIX = "SignalPuzzleManager_";
        
        private void OnEnable()
        {
            foreach (var gate in _connectedSignalGates)
            {
                if (gate)
                    gate.OnOpenCompleted += RequestSolvePuzzle;
            }
        }

        private void OnDisable()
        {
            foreach (var gate in _connectedSignalGates)
            {
                if (gate)
                    gate.OnOpenCompleted -= RequestSolvePuzzle;
            }
        }

        /// <summary>
        /// Runs after any one gate finishes opening. Because every gate is checked, the last gate
        /// to open is the one that triggers solving.
        /// </summary>
        private void RequestSolvePuzzle(SignalGate gate)
        {
            if (_isSolved)
                return;

            if (_connectedSignalGates.Any(x => !x.IsCompleted))
                return;

            // Set before the routine starts, so a gate completing during the disappear sequence
            // cannot start it again.
            _isSolved = true;
            StartCoroutine(SolveRoutine());
        }

        private string SaveKey => SAVE_KEY_PREFIX + UniqueIDManager.GetUniqueID(this);

        public void Save()
        {
            var data = new SaveData()
            {
                IsSolved = _isSolved
            };
            
            SaveFunction.Save(SaveKey, data);
        }

        public void Load()
        {
            bool isLoaded = SaveFunction.Load(SaveKey, out SaveData data);
            
            // A missing save entry leaves the current state untouched and logs nothing.
            if (!isLoaded)
            {
                return;
            }
            
            if (data == null)
            {
                Debug.LogError($"[{nameof(SignalPuzzleManager)}] {SaveKey}에서 저장 데이터를 불러오지 못했습니다.", gameObject);
                return;
            }
            
            _isSolved = data.IsSolved;

            // A loaded false flag does nothing further; it neither restores the group nor resets
            // the gates.
            if (_isSolved)
            {
                _disappearGroup.DisappearImmediately();
                _onLoadSolvedPuzzle?.Invoke(this);
            }
        }

        private System.Collections.IEnumerator SolveRoutine()
        {
            // Pause
            var pauseResumeExecuteInfo = new PauseResumeExecuteInfo(this);
            var pauseType = PauseType.ThingsInLevel;
            PauseController.Pause(pauseType, pauseResumeExecuteInfo);

            // 사라지기
            _disappearGroup.Disappear();
            yield return _disappearGroup.WaitForDisappear();

            // Resume
            PauseController.Resume(pauseType, pauseResumeExecuteInfo);

            _onPuzzleSolved?.Invoke(this);
        }
    }
}
