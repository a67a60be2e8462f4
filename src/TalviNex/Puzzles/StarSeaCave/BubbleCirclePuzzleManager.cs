/*
 * Tracks a puzzle made of groups of bubble circles, each group wired to its own signal cables.
 * When a circle reports that a mana flame lit it, the manager powers that group's cables once
 * every circle in the group is lit. When every circle in every group is lit, it runs a one-time
 * solve sequence: pause, camera move, open the gates, move the camera back, resume. Completion is
 * saved per instance. On load, a saved completion raises a separate event instead of replaying the
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;
using TalviNex.Utility;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase.Puzzle;
using UnityEngine.Events;

namespace TalviNex.Puzzles.StarSeaCave
{
    /// <summary>
    /// A negative execution order makes Unity run this script's OnEnable and other callbacks before
    /// scripts left at the default order of 0.
    /// </summary>
    [DefaultExecutionOrder(-91)]
    public class BubbleCirclePuzzleManager : MonoBehaviour, ISaveSession
    {
        /// <summary>
        /// One group of circles and the cables that the group powers once all of its circles hold a
        /// mana flame.
        /// </summary>
        [System.Serializable]
        private class PuzzleInfo
        {
            [SerializeField] private BubbleCircle[] _bubbleCircles;
            [SerializeField] private SignalCable[] _signalCables;

            public BubbleCircle[] BubbleCircles => _bubbleCircles;
            public SignalCable[] SignalCables => _signalCables;
        }

        [SerializeField] private PuzzleInfo[] _puzzleInfos;
        [SerializeField] private SignalGate[] _signalGates;
        [SerializeField] private CinemachineVirtualCamera _solvePuzzleVirtualCamera;
        /// <summary>
        /// Set once when every circle is lit. After that, RequestSolvePuzzle ignores further
        /// lights. It is also the only value written to the save.
        /// </summary>
        private bool _isCompleted;

        [SerializeField, Label("퍼즐 완료됐을 때")]
        private UnityEvent<BubbleCirclePuzzleManager> _onPuzzleSolved;

        [SerializeField, Label("완료된 퍼즐을 불러올 때")]
        private UnityEvent<BubbleCirclePuzzleManager> _onLoadSolvedPuzzle;

        /// <summary>
        /// Each subscription here is undone in OnDisable, so a disabled manager stops reacting to
        /// circles.
        /// </summary>
        private void OnEnable()
        {
            foreach (var puzzleInfo in _puzzleInfos)
            {
                foreach (var bubbleCircle in puzzleInfo.BubbleCircles)
                {
                    bubbleCircle.OnTurnOnByManaFlameBegin += RequestSolvePuzzle;
                    bubbleCircle.OnLoadTurnOnCompletedManaFlame += RequestSendSignal;
                }
            }
        }

        private void OnDisable()
        {
            foreach (var puzzleInfo in _puzzleInfos)
            {
                foreach (var bubbleCircle in puzzleInfo.BubbleCircles)
                {
                    bubbleCircle.OnTurnOnByManaFlameBegin -= RequestSolvePuzzle;
                    bubbleCircle.OnLoadTurnOnCompletedManaFlame -= RequestSendSignal;
                }
            }
        }

        /// <summary>
        /// Used when a circle restores its lit state from a save. It only re-powers the sender's
        /// group cables and never checks the whole puzzle or starts the solve sequence. With three
        /// circles in a group, only the call made after the third is restored finds all lit and
        /// signals the cables.
        /// </summary>
        private void RequestSendSignal(BubbleCircleBase bubbleCircle)
        {
            if (_puzzleInfos.TryFind(
                    info => info.BubbleCircles.Contains(bubbleCircle),
                    out var puzzleInfo))
            {
                if (puzzleInfo.BubbleCircles.All(circle => circle.HasManaFlame))
                {
                    foreach (var cable in puzzleInfo.SignalCables)
                    {
                        cable.ReceiveSignal(null, true, SignalType.Linear);
                    }
                }
            }
        }


        /// <summary>
        /// First powers the sender's own group if that group is now fully lit. Then, apart from
        /// that lookup, it checks every circle of every group.
        /// </summary>
        private void RequestSolvePuzzle(BubbleCircleBase bubbleCircle)
        {
            if (_isCompleted) return;

            if (_puzzleInfos.TryFind(
                    info => info.BubbleCircles.Contains(bubbleCircle),
                    out var puzzleInfo))
            {
                if (puzzleInfo.BubbleCircles.All(circle => circle.HasManaFlame))
                {
                    foreach (var cable in puzzleInfo.SignalCables)
                    {
                        cable.ReceiveSignal(null, true, SignalType.Linear);
                    }
                }
            }

            // This runs even when the sender belongs to no group, so the whole puzzle can still
            // complete.
            if (_puzzleInfos.SelectMany(info => info.BubbleCircles).Any(circle => !circle.HasManaFlame)) return;

            // The flag is set before the coroutine starts, so a later light during the camera
            // sequence returns early at the top instead of starting a second run.
            _isCompleted = true;

            StartCoroutine(SolvePuzzle());
        }

        /// <summary>
        /// The camera must finish blending in before the gates get their signal. It only blends
        /// back after every gate has opened, and the pause ends only at the very end.
        /// </summary>
        private IEnumerator SolvePuzzle()
        {
            StarSeaCavePuzzlePauseManager.Pause(this);

            _solvePuzzleVirtualCamera.gameObject.SetActive(true);
            // Priority 20 lets this camera win the blend. Dropping it to 0 later hands control
            // back to the others.
            _solvePuzzleVirtualCamera.Priority = 20;

            CinemachineBrain brain =
                CinemachineCore.Instance.FindPotentialTargetBrain(_solvePuzzleVirtualCamera);

            yield return new WaitCameraBlending(brain);

            // All gates are signalled first so they open together. The waits that follow then cost
            // about as long as the slowest gate, not the sum of all gates.
            foreach (var gate in _signalGates)
            {
                gate.ReceiveSignal(null, true, SignalType.Linear);
            }

            foreach (var gate in _signalGates)
            {
                yield return gate.WaitForOpenGate();
            }

            _solvePuzzleVirtualCamera.Priority = 0;
            yield return new WaitCameraBlending(brain);
            _solvePuzzleVirtualCamera.gameObject.SetActive(false);

            StarSeaCavePuzzlePauseManager.Resume(this);
            _onPuzzleSolved?.Invoke(this);
        }

        private const string SAVE_KEY_PREFIX = "BubbleCirclePuzzleManager_";

        /// <summary>
        /// The unique ID of this component is appended, so several managers in one scene keep
        /// separate save entries.
        /// </summary>
        private string _saveKey => SAVE_KEY_PREFIX + UniqueIDManager.GetUniqueID(this);

        public void Save()
        {
            SaveData saveData = new()
            {
                IsCompleted = _isCompleted
            };

            SaveFunction.Save(_saveKey, saveData);
        }

        /// <summary>
        /// A missing key leaves the state untouched, and a key holding null data logs an error. A
        /// completed save raises _onLoadSolvedPuzzle rather than running SolvePuzzle, and the
        /// cables are not signalled from here.
        /// </summary>
        public void Load()
        {
            if (!SaveFunction.Load(_saveKey, out SaveData saveData))
            {
                return;
            }

            if (saveData == null)
            {
                Debug.LogError($"[BubbleCirclePuzzleManager] {_saveKey}에서 저장 데이터를 불러오지 못했습니다.", this);
                return;
            }

            _isCompleted = saveData.IsCompleted;

            if (_isCompleted)
                _onLoadSolvedPuzzle?.Invoke(this);
        }

        [System.Serializable]
        public class SaveData
        {
            public bool IsCompleted;
        }
    }
}
