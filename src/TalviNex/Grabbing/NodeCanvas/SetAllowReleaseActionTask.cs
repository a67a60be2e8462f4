/*
 * A one-shot NodeCanvas action that sets the grabber's AllowRelease to true or false, or flips it,
 * according to Mode, and then ends with success. A missing grabber logs an error and ends with
 * failure without changing anything.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.Grabbing.NodeCanvas
{
    [Category("✫ TalviNex/Grabbing")]
    [Description("ObjectGrabber의 '내려놓기 가능' 여부를 지정합니다.")]
    public class SetAllowReleaseActionTask : ActionTask
    {
        private const string SET_MODE_LIST = "허용 : 내려놓기를 허용합니다.\n" +
            "금지 : 내려놓기를 금지합니다.\n" +
            "토글 : 내려놓기 상태를 전환합니다.";

        [Tooltip("이 FSM을 사용하는 소유자의 ObjectGrabber 컴포넌트를 지정하세요.\n" +
            "이 요소는 오브젝트를 들고 내려놓는 기능을 제어하는 데 사용합니다.")]
        public BBParameter<ObjectGrabber> Grabber;

        [Tooltip("내려놓기 가능을 지정합니다.\n" + SET_MODE_LIST)]
        public BBParameter<SetMode> Mode;

        /// <summary>
        /// InspectorName only changes the label shown in the editor; the stored values are still
        /// the enum members.
        /// </summary>
        public enum SetMode { [InspectorName("허용")] Allow, [InspectorName("금지")] Disallow, [InspectorName("토글")] Toggle }

        protected override void OnExecute()
        {
            ObjectGrabber target = Grabber.value;
            if (!target)
            {
                Debug.LogError($"[{nameof(SetAllowReleaseActionTask)}] Grabber가 지정되지 않았습니다.");
                EndAction(false);
                return;
            }

            switch (Mode.value)
            {
                case SetMode.Allow: target.AllowRelease = true; break;
                case SetMode.Disallow: target.AllowRelease = false; break;
                // Toggle reads the current value, so running it twice returns the grabber to where
                // it started.
                case SetMode.Toggle: target.AllowRelease = !target.AllowRelease; break;
            }

            // A Mode value outside the three cases falls through the switch with no change, yet
            // still reports success.
            EndAction(true);
        }
    }
}
