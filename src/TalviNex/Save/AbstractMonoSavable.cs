/*
 * Base for components whose coroutine Save and Load join the shared SaveOperationHandler registry
 * while enabled. Each OnEnable wraps both methods in fresh OrderableOperations using the current
 * Order and Priority, and OnDisable removes those same instances.
 */
using UnityEngine;
using System.Collections;

namespace TalviNex.Save
{
    [System.Serializable]
    public abstract class AbstractMonoSavable : MonoBehaviour, ISavable
    {
        protected int Order = int.MaxValue; // 기본 순서, 작을 수록 우선, 음수 가능
        protected OrderableOperation.Priority Priority = OrderableOperation.Priority.Low; // 기본 우선 순위는 Low

        private OrderableOperation _saveOperation;
        private OrderableOperation _loadOperation;

        public abstract IEnumerator Save(); // 저장 함수
        public abstract IEnumerator Load(); // 로드 함수

        /// <summary>
        /// Subclasses must set Order and Priority before this base method runs, because later
        /// changes do not reach operations that are already registered.
        /// </summary>
        protected virtual void OnEnable()
        {
            _saveOperation = new OrderableOperation(Save, Order, Priority);
            _loadOperation = new OrderableOperation(Load, Order, Priority);
            SaveOperationHandler.RegisterOperationToEvent(_saveOperation, _loadOperation);
        }

        protected virtual void OnDisable()
        {
            SaveOperationHandler.UnregisterOperationToEvent(_saveOperation, _loadOperation);
        }
    }
}
