namespace TalviNex
{
    /// <summary>
    /// Who paused or resumed. A resume takes back the pause of the same executor, so both must be
    /// made the same way (same object, or same id and name).
    /// </summary>
    public class PauseResumeExecuteInfo
    {
        public string ExecutorID { get; }
        public string ExecutorName { get; }
        public string Memo { get; }

        public PauseResumeExecuteInfo(string executorID, string executorName = null, string memo = null)
        {
            ExecutorID = executorID;
            ExecutorName = executorName;
            Memo = memo;
        }

        public PauseResumeExecuteInfo(object executor, string executorName = null, string memo = null)
            : this(executor is UnityEngine.Object unityObject && unityObject != null
                ? $"{executor.GetType().Name}({unityObject.name})"
                : executor?.GetType().Name, executorName, memo)
        {
        }

        /// <summary>
        /// The key the pause stacks hold.
        /// </summary>
        public override string ToString() => string.IsNullOrEmpty(ExecutorName) ? ExecutorID : $"{ExecutorID} / {ExecutorName}";
    }
}
