/*
 * Action task that draws ResultLength distinct GameObjects at random from a list and stores them,
 * avoiding objects chosen on the previous run. A drawn object that was in the previous result is
 * kept only if a random roll is within RepetitionAllowanceProbability and the per-run repeat
 * budget RepetitionAllowanceCount is not spent; otherwise it is redrawn. TryCheckProblem runs in
 * OnInit, before each execution and in the editor info text, and it also changes state: it trims
 * the previous result to objects still in the list, clears it on failure and lowers ResultLength
 * to the list size.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Utility")]
    [Description("리스트에서 랜덤한 게임 오브젝트를 뽑습니다.\n" +
        "SelectableGameObjects: 게임 오브젝트를 뽑을 선택지입니다.\n" +
        "RepetitionAllowanceCount: 재사용할 개수입니다.\n" +
        "RepetitionAllowanceProbability: 재사용할 요소를 뽑을 확률입니다.\n" +
        "ResultLength: 최종적으로 뽑을 개수입니다.\n" +
        "SaveAs: 저장할 공간입니다.")]
    public class SelectRandomGameObjectsFromList : ActionTask {
        public BBParameter<List<GameObject>> SelectableGameObjects;
        public BBParameter<int> RepetitionAllowanceCount;
        [SliderField(0, 1)]
        public BBParameter<float> RepetitionAllowanceProbability;
        public BBParameter<int> ResultLength;
        public BBParameter<List<GameObject>> SaveAs;

        /// <summary>
        /// Previous run's result, kept across executions as the set of objects that count as
        /// repeats.
        /// </summary>
        private List<GameObject> _previousSelectedGameObjects = new List<GameObject>();

        private const string LOG_PREFIX = "[SelectRandomGameObjectsFromList]";

        protected override string info {
            get {
                if (TryCheckProblem(out string message)) {
                    return message;
                }

                return $"{SelectableGameObjects.value.Count}개에서 {ResultLength}개를 뽑고 있습니다.\n" +
                    $"{RepetitionAllowanceCount.value}개만큼의 중복을 허용하고 있습니다. (각 요소의 확률 {RepetitionAllowanceProbability.value})";
            }
        }

        protected override string OnInit() {
            if (TryCheckProblem(out string message)) {
                return LOG_PREFIX + " " + message;
            }
            else {
                return null;
            }
        }

        protected override void OnExecute() {
            if (TryCheckProblem(out string message)) {
                Debug.LogError(LOG_PREFIX + " " + message, agent);
                EndAction(false);
                return;
            }

            List<GameObject> copiedSelectableGameObjects = SelectableGameObjects.value.ToList();
            int remainedResultLength = ResultLength.value;
            int remainedAllowanceLength = RepetitionAllowanceCount.value;
            List<GameObject> trueResult = new List<GameObject>();
            float probability = RepetitionAllowanceProbability.value;

            // Each pass adds one object and removes it from the working copy, so a single result
            // never holds the same object twice.
            while (remainedResultLength-- > 0) {
                GameObject pickedObject;
                while (true) {
                    pickedObject = copiedSelectableGameObjects[UnityEngine.Random.Range(0, copiedSelectableGameObjects.Count)];

                    if (_previousSelectedGameObjects.Contains(pickedObject)) {
                        // The && short-circuits, so the budget is spent only when the roll passes.
                        // Example: probability 0.5, budget 1; a repeat rolling 0.3 is accepted and
                        // drops the budget to 0, and every later repeat is redrawn.
                        bool isRepeatable = UnityEngine.Random.value <= probability && remainedAllowanceLength-- > 0;
                        if (isRepeatable == false) {
                            // Redraws from the same working copy until a fresh object or an
                            // allowed repeat comes up.
                            continue;
                        }
                    }
                    break;
                }
                trueResult.Add(pickedObject);
                copiedSelectableGameObjects.Remove(pickedObject);
            }

            // This run's picks become the repeat set for the next run.
            _previousSelectedGameObjects = trueResult;
            SaveAs.SetValue(trueResult);
            EndAction();
        }

        private bool TryCheckProblem(out string message) {
            if (IsEmptyList()) {
                _previousSelectedGameObjects.Clear();
                message = GetEmptyListMessage();
                return true;
            }

            // Forgets remembered objects that have left the list, so they no longer count as
            // repeats or toward the previous length.
            _previousSelectedGameObjects = _previousSelectedGameObjects
                .Where((o) => {
                    return SelectableGameObjects.value.Contains(o);
                })
                .ToList();

            if (IsNotEnough()) {
                _previousSelectedGameObjects.Clear();
                message = GetNotEnoughMessage();
                return true;
            }

            // Writes the lowered length into the bound parameter itself, not just into this run's
            // copy.
            if (ResultLength.value > SelectableGameObjects.value.Count) {
                ResultLength.SetValue(SelectableGameObjects.value.Count);
            }

            message = string.Empty;
            return false;
        }

        private bool IsEmptyList() {
            return SelectableGameObjects.isNoneOrNull || SelectableGameObjects.value.Count < 1;
        }

        private bool IsNotEnough() {
            // Example: 5 choices, budget 1, ResultLength 3 and 3 previous picks gives 5 + 1 = 6,
            // not below 3 + 3 = 6, so it passes; with probability 0 the budget counts as 0 and 5 <
            // 6 fails.
            return SelectableGameObjects.value.Count + GetRepetitionAllowanceCount() < ResultLength.value + GetPreviousLength();
        }

        private int GetPreviousLength() {
            // With no previous result, ResultLength is used instead, so the first run is checked
            // as if a full previous result existed.
            if (_previousSelectedGameObjects.Count == 0) {
                return ResultLength.value;
            }
            else {
                return _previousSelectedGameObjects.Count;
            }
        }

        private int GetRepetitionAllowanceCount() {
            // A probability approximately zero makes the budget count as 0 in the sufficiency
            // check.
            if (!Mathf.Approximately(RepetitionAllowanceProbability.value, 0f)) {
                return RepetitionAllowanceCount.value;
            }
            else {
                return 0;
            }
        }

        private string GetEmptyListMessage() {
            return "<color=yellow>SelectableGameObjects이 비어있습니다.</color>";
        }

        private string GetNotEnoughMessage() {
            return "<color=red>(선택지의 개수 + 재사용할 개수) < (최종 목표 개수 + 전에 사용한 개수)</color>\n" +
                   $"선택지의 개수\t\t: {SelectableGameObjects.value.Count}\n" +
                   $"재사용할 개수\t\t: {GetRepetitionAllowanceCount()}\n" +
                   $"최종 목표 개수\t\t: {ResultLength.value}\n" +
                   $"전에 사용한 개수\t\t: {GetPreviousLength()}";
        }
    }
}
