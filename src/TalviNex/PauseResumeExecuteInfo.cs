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

        /// <summary>
        /// A component is named by its type, and by default where it stands ("scene / object"), as the game's callers
        /// that capture these before the object may be gone tag their resume.
        /// </summary>
        public PauseResumeExecuteInfo(object executor, string executorName = null, string memo = null)
            : this(executor?.GetType().Name, executorName ?? (executor is UnityEngine.Component component && component != null
                ? component.gameObject.scene.name + " / " + component.gameObject.name : null), memo)
        {
        }

        /// <summary>
        /// The key the pause stacks hold.
        /// </summary>
        public override string ToString() => string.IsNullOrEmpty(ExecutorName) ? ExecutorID : $"{ExecutorID} / {ExecutorName}";
    }
}
