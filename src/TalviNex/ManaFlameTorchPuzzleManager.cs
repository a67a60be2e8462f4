/*
 * Runs a puzzle that counts as solved once every torch in _manaFlameTorches holds a mana flame.
 * Each torch's lit event triggers a check; when all are lit, input and SFX are paused, a
 * DisappearGroup fades out and child WallDrawings fade in, then an interactable is enabled, input
 * resumes and the solved event fires. Torches restored from saves go through an immediate path
 * with no pause or fades. The solved flag is saved under a key built from this object's unique ID.
 */
using System;
using TalviNex.Interaction;
using System.Collections;
using System.Linq;
using TalviNex.Core;
using TalviNex.Puzzles.StarSeaCave;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    [DefaultExecutionOrder(-91)]
    public class ManaFlameTorchPuzzleManager : MonoBehaviour, Save.ISaveSession
    {
        [Serializable]
        public class SaveData
        {
            public bool IsSolved;
        }
        
        [SerializeField]
        [Label("마력 불꽃 횃불")]
        private ManaFlameTorch[] _manaFlameTorches;

        [SerializeField]
        private Interactable _interactable;

        [SerializeField]
        private DisappearGroup _disappearGroup;

        private WallDrawing[] _wallDrawings;
        
        [Label("글씨 FadeIn 애니메이션의 걸리는 시간")]
        [SerializeField]
        private float _writingFadeInDuration = 1f;

        [Label("글씨 FadeIn 애니메이션의 Ease")]
        [SerializeField]
        private Ease _writingFadeInEase = Ease.Linear;

        private const string FOLDOUT_LABEL_EVENT = "이벤트";
        
        [Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField]
        [Label("퍼즐 완료됐을 때")]
        private UnityEvent<ManaFlameTorchPuzzleManager> _onPuzzleSolved;
        
        [Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField]
        [Label("완료된 퍼즐을 불러올 때")]
        private UnityEvent<ManaFlameTorchPuzzleManager> _onLoadSolvedPuzzle;

        private bool _isSolved;
        
        private void Awake()
        {
            // Collected once here; by default inactive children are not included.
            _wallDrawings = GetComponentsInChildren<WallDrawing>();
        }

        private void OnEnable()
        {
            foreach (var manaFlameTorch in _manaFlameTorches)
            {
                // Each torch passes itself, but the handlers do not use it, since both recheck
                // every torch.
                manaFlameTorch.OnTurnOnByManaFlameComplete += RequestSolvePuzzle;
                manaFlameTorch.OnLoadTurnOnCompletedManaFlame += RequestSolvePuzzleImmediately;
            }
        }

        private void OnDisable()
        {
            foreach (var manaFlameTorch in _manaFlameTorches)
            {
                manaFlameTorch.OnTurnOnByManaFlameComplete -= RequestSolvePuzzle;
                manaFlameTorch.OnLoadTurnOnCompletedManaFlame -= RequestSolvePuzzleImmediately;
            }
        }

        /// <summary>
        /// Called once for each torch that loads as lit, so only calls made once every torch is lit
        /// pass the check. It does not test _isSolved, so each later call repeats the immediate
        /// setup.
        /// </summary>
        private void RequestSolvePuzzleImmediately(ManaFlameTorch turnedOnTorch)
        {
            if (_manaFlameTorches.Any(manaFlameTorch => manaFlameTorch.HasManaFlame == false))
            {
                return;
            }
            
            _isSolved = true;
            
            _disappearGroup.DisappearImmediately();
            foreach (var item in _wallDrawings)
            {
                item.ShowImmediately();
            }
            
            _interactable.gameObject.SetActive(true);
        }

        private void RequestSolvePuzzle(ManaFlameTorch turnedOnTorch)
        {
            // _isSolved is set before the coroutine starts, so torches lit during the sequence
            // cannot start it twice.
            if (_isSolved)
            {
                return;
            }
            if (_manaFlameTorches.Any(manaFlameTorch => manaFlameTorch.HasManaFlame == false))
            {
                return;
            }

            _isSolved = true;
            StartCoroutine(SolvePuzzle());
        }

        private IEnumerator SolvePuzzle()
        {
            // The same type flags and info object are passed to Resume, pairing the two calls.
            var pauseResumeExecuteInfo = new PauseResumeExecuteInfo(this);
            var pauseType = PauseType.AllInput | PauseType.SFX;
            PauseController.Pause(pauseType, pauseResumeExecuteInfo);

            _disappearGroup.Disappear();
            foreach (var wallDrawing in _wallDrawings)
            {
                // All drawings start fading together with the group, so the waits below overlap;
                // the total is roughly the longest of them, not their sum.
                wallDrawing.Show(_writingFadeInDuration, _writingFadeInEase);
            }
            
            yield return _disappearGroup.WaitForDisappear();
            foreach (var wallDrawing in _wallDrawings)
            {
                yield return wallDrawing.WaitForShow();
            }

            _interactable.gameObject.SetActive(true);
            PauseController.Resume(pauseType, pauseResumeExecuteInfo);
            
            // Raised only after input has been resumed.
            _onPuzzleSolved?.Invoke(this);
        }

        private const string SAVE_KEY_PREFIX = "ManaFlameTorchPuzzleManager_";

        private string _saveKey => SAVE_KEY_PREFIX + UniqueIDManager.GetUniqueID(this);
        public void Save()
        {
            var saveData = new SaveData
            {
                IsSolved = _isSolved
            };
            
            global::TalviNex.Save.SaveFunction.Save(_saveKey, saveData);
        }

        public void Load()
        {
            // No save found leaves _isSolved at its default and changes nothing.
            var successful = global::TalviNex.Save.SaveFunction.Load(_saveKey, out SaveData saveData);
            if (successful == false)
            {
                return;
            }
            
            if (saveData == null)
            {
                Debug.LogError($"[{nameof(ManaFlameTorchPuzzleManager)}] {_saveKey}에서 저장 데이터를 불러오지 못했습니다.", gameObject);
                return;
            }

            _isSolved = saveData.IsSolved;

            // Restores the solved layout without a pause or fades and raises the load event
            // instead of the solved one.
            if (_isSolved)
            {
                _disappearGroup.DisappearImmediately();
                _interactable.gameObject.SetActive(true);
                _onLoadSolvedPuzzle?.Invoke(this);
            }
        }
    }
}
