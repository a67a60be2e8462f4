/*
 * A NodeCanvas action that, on first execute, copies the grabber and indicator out of blackboard
 * parameters. Each update it then shows or hides the indicator from _isPrepareRelease. This base
 * class only clears that flag; subclasses set it. OnStop hides the indicator and resets the
 * initialized flag, so the next run reads the parameters again.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Grabbing.UI;
using UnityEngine;

namespace TalviNex.Grabbing.NodeCanvas
{
    [Category("✫ TalviNex/Grabbing")]
    [Description("[OnFSMUpdate 전용] ObjectGrabber를 제어합니다.")]
    public class ObjectGrabberControlActionTask : ActionTask
    {
        [Tooltip("이 FSM을 사용하는 소유자의 ObjectGrabber 컴포넌트를 지정하세요.\n" +
            "이 요소는 오브젝트를 들고 내려놓는 기능을 제어하는 데 사용합니다.")]
        public BBParameter<ObjectGrabber> Grabber;

        [Tooltip("이 FSM을 사용하는 소유자의 ReleaseIndicator 컴포넌트를 지정하세요.\n" +
            "이 요소는 내려놓기 위치를 표시하는 데 사용합니다.")]
        public BBParameter<ReleaseIndicator> Indicator;

        [Tooltip("이 FSM을 사용하는 소유자가 현재 바라보는 방향을 지정하세요.\n" +
            nameof(Grabber) + "에 지정된 컴포넌트에 동일하게 적용됩니다.")]
        public BBParameter<Vector2> LookingDirection;

        protected ObjectGrabber _grabber;
        protected ReleaseIndicator _indicator;

        /// <summary>
        /// True while a release is being prepared; it drives the indicator's visibility.
        /// </summary>
        protected bool _isPrepareRelease;

        /// <summary>
        /// Uses Unity's bool conversion, so a missing or destroyed grabber makes the task invalid;
        /// the indicator is not checked.
        /// </summary>
        protected virtual bool _isValidTask => _grabber;

        protected bool _initialized { get; private set; }

        #region Nodecanvas
        protected override void OnExecute()
        {
            EnsureInitializeTask();
        }

        protected virtual void EnsureInitializeTask()
        {
            if (_initialized) return;

            _grabber = Grabber.value;
            _indicator = Indicator.value;

            // Runs one update right away so the indicator is correct in the first frame; because
            // OnUpdate is virtual, the subclass's input handling runs here too.
            OnUpdate();

            // Set only after that first update, and kept even if the task proved invalid, so the
            // parameters are not read again until OnStop.
            _initialized = true;
        }

        protected override void OnUpdate()
        {
            if (!_isValidTask) return;

            UpdateIndicator();
        }

        protected override void OnStop()
        {
            _indicator.IsVisible = false;
            _isPrepareRelease = false;
            // Clearing this makes the next OnExecute read Grabber and Indicator again.
            _initialized = false;
        }
        #endregion

        [System.Obsolete("이것 대신 ObjectGrabberAnimationSyncker를 사용하세요.")]
        protected void UpdateLookingDirection()
        {
        }

        protected void UpdateIndicator()
        {
            // Only the flag is passed on, so the indicator is shown exactly while a release is
            // prepared.
            _indicator.IsVisible = _isPrepareRelease;
        }
    }
}
