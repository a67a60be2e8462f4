using System.Collections;
using TalviNex.Time;

namespace TalviNex
{
    /// <summary>
    /// Passes game time behind a dark screen (e.g. sleeping): the screen fades out, the clock jumps forward by
    /// the data's time, and the screen fades back in. The event receiver's steps run in order around the fades,
    /// each finishing before the sequence goes on.
    /// </summary>
    public static class Timepass
    {
        public interface IEvent
        {
            /// <summary>Before the screen starts to go dark.</summary>
            IEnumerator OnBeginFadeOut();
            /// <summary>Once the screen is fully dark, before the clock moves.</summary>
            IEnumerator OnEndFadeOut();
            /// <summary>After the clock moved, before the screen lights up.</summary>
            IEnumerator OnBeginFadeIn();
            /// <summary>Once the screen is fully lit again.</summary>
            IEnumerator OnEndFadeIn();
        }

        public class Data
        {
            /// <summary>
            /// How much game time passes while the screen is dark.
            /// </summary>
            public GameTime PassingTime;

            public Data(GameTime passingTime)
            {
                PassingTime = passingTime;
            }
        }

        public static bool IsPassing { get; private set; }

        public static void Pass(Data data, IEvent receiver)
        {
            GlobalCoroutineRunner.StartCoroutine(PassRoutine(data, receiver));
        }

        private static IEnumerator PassRoutine(Data data, IEvent receiver)
        {
            IsPassing = true;
            try
            {
                yield return receiver?.OnBeginFadeOut();
                yield return ScreenTransition.FadeOutCoroutine();
                yield return receiver?.OnEndFadeOut();

                if (data != null)
                    TimeManager.SetCurrentTime(TimeManager.CurrentTime + data.PassingTime);

                yield return receiver?.OnBeginFadeIn();
                yield return ScreenTransition.FadeInCoroutine();
                yield return receiver?.OnEndFadeIn();
            }
            finally
            {
                IsPassing = false;
            }
        }
    }
}
