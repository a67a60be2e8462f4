/*
 * Keeps static registries of save and load operations, each split into per-priority lists kept
 * sorted by order. Savables register a matching save and load pair while enabled and unregister it
 * when disabled. The Execute methods run one tier at a time as nested coroutines. Because the
 * dictionaries are static, registrations outlive scene changes until they are removed.
 */
using System.Collections;
using System.Collections.Generic;
using TalviNex.Save;

namespace TalviNex
{
    public static class SaveOperationHandler
    {
        public delegate IEnumerator Operation();

        private static readonly Dictionary<OrderableOperation.Priority, List<OrderableOperation>>
            _saveOperations = new();

        private static readonly Dictionary<OrderableOperation.Priority, List<OrderableOperation>>
            _loadOperations = new();

        public static void RegisterOperationToEvent(OrderableOperation saveOperation,
            OrderableOperation loadOperation)
        {
            void Register(Dictionary<OrderableOperation.Priority,
                    List<OrderableOperation>> operationDict,
                OrderableOperation operation)
            {
                // A priority bucket is created on its first registration and is never removed,
                // even when it becomes empty.
                if (!operationDict.TryGetValue(operation.GetPriority, out List<OrderableOperation> operationList))
                {
                    operationList = new List<OrderableOperation>();
                    operationDict.Add(operation.GetPriority, operationList);
                }

                operationList.Add(operation);
                // Sorting again after every add keeps the list ascending by order; for example,
                // orders 6, 1, 3 run as 1, 3, 6.
                operationList.Sort();
            }

            Register(_saveOperations, saveOperation);
            Register(_loadOperations, loadOperation);
        }

        public static void UnregisterOperationToEvent(OrderableOperation saveOperation,
            OrderableOperation loadOperation)
        {
            void Unregister(Dictionary<OrderableOperation.Priority,
                    List<OrderableOperation>> operationDict,
                OrderableOperation operation)
            {
                // Removal is by reference, since OrderableOperation does not override equality. An
                // unknown operation or a missing bucket is ignored, and a duplicate registration
                // loses only one copy.
                if (operationDict.TryGetValue(operation.GetPriority, out List<OrderableOperation> operationList))
                    operationList.Remove(operation);
            }

            Unregister(_saveOperations, saveOperation);
            Unregister(_loadOperations, loadOperation);
        }

        public static IEnumerator ExecuteSaveOperations(OrderableOperation.Priority priority)
        {
            yield return ExecuteOperations(_saveOperations, priority);
        }

        public static IEnumerator ExecuteLoadOperations(OrderableOperation.Priority priority)
        {
            yield return ExecuteOperations(_loadOperations, priority);
        }

        private static IEnumerator ExecuteOperations(Dictionary<OrderableOperation.Priority,
            List<OrderableOperation>> operationDict, OrderableOperation.Priority priority)
        {
            // A priority with no bucket yields nothing, and operations registered during a run are
            // not executed until the next run.
            if (operationDict.TryGetValue(priority, out List<OrderableOperation> operationList))
                foreach (OrderableOperation operation in operationList.ToArray()) // 동적 변경 방지용
                    yield return operation.ExecuteOperation();
        }
    }
}
