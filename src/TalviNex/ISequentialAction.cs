using System.Collections;

namespace TalviNex
{
    /// <summary>
    /// <see cref="UISystem.ExecuteSequentialActionsAsync"/>로 호출되도록 구현해주세요.
    /// </summary>
    public interface ISequentialAction
    {
        /// <summary>
        /// Returns an IEnumerator, so it runs as a coroutine, and the caller supplies index.
        /// </summary>
        IEnumerator OnExecute(int index);
        void OnSkip();
    }
}
