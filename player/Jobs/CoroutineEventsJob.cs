// An awaitable coroutine event; Invoke runs every listener together and ends when the slowest has.
using System.Collections;
using System.IO;
using TalviNex.Utilities.CoroutineEvent;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Boots a scene and shows how CoroutineEvent.Invoke runs its listeners. Sleep yields on an
    /// event with two listeners lasting 1 s and 2 s and prints when it starts and when it resumes,
    /// while each listener prints its own finish time. An event with no listeners is then yielded
    /// on to check that it completes within one frame.
    /// </summary>
    public static class CoroutineEventsJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start("Events", _ => { });
            var fadeOut = new CoroutineEvent<string>();
            IEnumerator Wait(string who, float seconds)
            {
                yield return new WaitForSeconds(seconds);
                output.WriteLine($"{who} done at {UnityEngine.Time.time:0.0} s");
            }
            IEnumerator Fishing(string cause) => Wait("fishing (" + cause + ")", 1f);
            IEnumerator WishList(string cause) => Wait("wish list (" + cause + ")", 2f);
            IEnumerator Dropped(string cause) => Wait("dropped", 0.5f);
            fadeOut += Fishing;
            fadeOut += WishList;
            fadeOut += Dropped;
            // Dropped is added and then removed, so a "dropped" line in the output would mean -=
            // left it attached.
            fadeOut -= Dropped;
            IEnumerator Sleep()
            {
                output.WriteLine($"fade out begins at {UnityEngine.Time.time:0.0} s");
                yield return fadeOut.Invoke("sleep");
                output.WriteLine($"fade out ends at {UnityEngine.Time.time:0.0} s");
            }
            CoroutineRunner.Instance.StartCoroutine(Sleep());
            // Three seconds cover the slowest listener's 2 s with time to spare.
            PlayerLoopRunner.RunSeconds(3f);
            var empty = new CoroutineEvent();
            var ended = false;
            // ended turns true only after the awaited invoke has finished; one frame is run before
            // it is read.
            IEnumerator None() { yield return empty.Invoke(); ended = true; }
            CoroutineRunner.Instance.StartCoroutine(None());
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"no listeners: ended {ended}");
            return 0;
        }
    }
}
