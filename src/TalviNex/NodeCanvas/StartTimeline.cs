/*
 * Action task that plays a PlayableDirector and either ends at once or, with WaitUntilFinish,
 * listens to the director's stopped event and ends when the timeline stops. An unbound director
 * fails the task.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.Playables;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Utility")]
    [Description("타임라인을 시작합니다. 타임라인이 종료될 경우 On Finish 이벤트가 발생합니다.")]
    public class StartTimeline : ActionTask {
        public BBParameter<PlayableDirector> Director;
        public BBParameter<bool> WaitUntilFinish = true;

        protected override string info {
            get {
                if (!Director.isNoneOrNull)
                    return "타임라인 실행: " + Director.value.name;
                return "타임라인 선택 안됨";
            }
        }

        protected override void OnExecute() {
            if (Director.isNoneOrNull) {
                EndAction(false);
                return;
            }
            Director.value.Play();
            if (WaitUntilFinish.value) {
                // OnStop removes this handler; without that, repeated runs would stack handlers on
                // the same director.
                Director.value.stopped += OnStopped;
            }
            else {
                EndAction();
            }
        }

        /// <summary>
        /// OnStop also runs when the task is interrupted, so stopping the graph early unsubscribes
        /// too.
        /// </summary>
        protected override void OnStop() {
            if (WaitUntilFinish.value && !Director.isNoneOrNull) {
                Director.value.stopped -= OnStopped;
            }
        }

        private void OnStopped(PlayableDirector director) {
            EndAction();
        }
    }
}
