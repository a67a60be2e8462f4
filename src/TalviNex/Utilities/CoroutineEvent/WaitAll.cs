using System.Collections;
using UnityEngine;

namespace TalviNex.Utilities.CoroutineEvent
{
    /// <summary>
    /// Starts every coroutine on the runner at once and waits until all of them have ended.
    /// </summary>
    public class WaitAll : CustomYieldInstruction
    {
        private int _running;

        public WaitAll(MonoBehaviour runner, params IEnumerator[] enumerators)
        {
            foreach (var enumerator in enumerators)
            {
                if (enumerator == null) continue;

                _running++;
                runner.StartCoroutine(Run(enumerator));
            }
        }

        public override bool keepWaiting => _running > 0;

        private IEnumerator Run(IEnumerator enumerator)
        {
            yield return enumerator;
            _running--;
        }
    }
}
