/*
 * Contract for a coroutine-driven step that may be skipped and told so.
 */
using System.Collections;

namespace TalviNex
{
    public interface IChainAction
    {
        IEnumerator Execute();
        bool CanSkip { get; }
        void OnSkipped();
    }
}
