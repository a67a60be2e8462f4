/*
 * Runs a named screen fade as a coroutine and couples it to the pause system. Fading out pauses
 * first and then fades; fading in fades first and then resumes. The pause therefore starts before
 * the screen goes out and ends only after it is back in. The action ends only when the fade
 * coroutine has finished.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections;

namespace TalviNex
{
    [Category("✫ TalviNex/Utility")]
    [Name("Fade Screen", 0)]
    public class ScreenFadeAction : ActionTask
    {
        public const float FadeTimeShort = 0.5f;
        public const float FadeTimeLong = 1.0f;

        public enum Type
        {
            In,
            Out
        }

        public enum Time
        {
            Short,
            Long,
            Custom
        }

        [BlackboardOnly]
        public Type FadeType;

        [BlackboardOnly]
        public string FadeName = "Fade";

        [BlackboardOnly]
        public Time Duration;

        /// <summary>
        /// This value is used only when Duration is Custom, and it defaults to the long fade time
        /// of 1 second.
        /// </summary>
        [ShowIf(nameof(Duration), (int)Time.Custom)]
        public BBParameter<float> CustomDurationValue = FadeTimeLong;

        [BlackboardOnly]
        public PauseType PauseType;

        protected override string info
        {
            get
            {
                string str = $"{FadeName} {FadeType} ";

                if (Duration == Time.Custom)
                {
                    str += $"<b>{Duration}<{CustomDurationValue} s></b>";
                }
                else
                {
                    str += $"<b>{Duration}</b>";
                }

                return str;
            }
        }

        protected override void OnExecute()
        {
            StartCoroutine(OnExecuteRoutine());
        }

        private IEnumerator OnExecuteRoutine()
        {
            string graphName = "Unknown";
            // The graph label stays "Unknown" when the owner is not a Graph. The label, along with
            // the agent's scene and object name, is passed to both Pause and Resume with the same
            // "ScreenFadeAction" suffix.
            if (ownerSystem is Graph graph)
            {
                graphName = graph.name;
            }

            // Short maps to 0.5 s and Long to 1 s; the discard arm covers Custom and reads the
            // blackboard value.
            float fadeTime = Duration switch
            {
                Time.Short => FadeTimeShort,
                Time.Long => FadeTimeLong,
                _ => CustomDurationValue.value
            };
            if (FadeType == Type.In)
            {
                yield return ScreenTransition.InCoroutine(FadeName, fadeTime);
                PauseController.Resume(PauseType, new PauseResumeExecuteInfo(graphName + " / ScreenFadeAction", $"{agent.gameObject.scene.name} / {agent.gameObject.name}"));
            }
            else
            {
                PauseController.Pause(PauseType, new PauseResumeExecuteInfo(graphName + " / ScreenFadeAction", $"{agent.gameObject.scene.name} / {agent.gameObject.name}"));
                yield return ScreenTransition.OutCoroutine(FadeName, fadeTime);
            }

            EndAction();
        }
    }
}
