/*
 * Runs one scheduled NPC activity as a coroutine. It raises a start signal, begins an interaction
 * on an optional marker object, sets the agent Animator's look direction and plays an animation.
 * It then waits until TimeManager reports that MinutesToGo game minutes have passed since the
 * start. An OnTimeChanged handler checks the elapsed time and sets a shared flag, which the
 * coroutine polls with WaitUntil. ClearPreviousContext is the shared cleanup before a new run and
 * on stop.
 */
using System.Collections;
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Time;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.Assertions;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// 스케줄이 예약되어있는 지점에서 수행할 에니메이션의 이벤트와 지속시간을 결정할 수 있는 액션 태스크입니다.
    /// </summary>
    /// <remarks>
    /// 이 액션 태스크는 1) 에니메이션의 바라보는 방향 설정, 2) 지정된 에니메이션의 재생, 3) 지정된 분 만큼 스케줄을 반복 수행합니다.
    /// </remarks>
    [UsedImplicitly, Category("✫ TalviNex/Schedule"), Description("스케줄 지점에서 예약된 스케줄을 수행하는 액션 태스크 입니다.")]
    public class ScheduleAction : ActionTask<Transform>
    {
        public BBParameter<string>                  AnimationName;
        public BBParameter<Vector3>                 LookDirectionVector;
        public BBParameter<int>                     MinutesToGo;
        public BBParameter<GameObject>              GameObjectToInteract;
        public BBParameter<SignalDefinition>        ActionStartSignal;
        private GameDateTime                        _actionStartTime;
        private int                                 _lookXHash, _lookYHash;
        protected override string info => "예약된 스케줄을 지정된 시간동안 수행합니다.";
        private bool                                _scheduledDurationHasElapsed;
        private Coroutine                           _scheduleCoroutine;
        protected override string OnInit()
        {
            // These names are fixed, so the look direction only reaches an Animator that defines
            // parameters called "Look X" and "Look Y".
            _lookXHash = Animator.StringToHash("Look X");
            _lookYHash = Animator.StringToHash("Look Y");
            return null;
        }
        protected override void OnExecute()
        {
            // Stopping any earlier coroutine first keeps two runs from sharing the flag and the
            // OnTimeChanged subscription.
            ClearPreviousContext();
            _scheduleCoroutine = StartCoroutine(ExecuteSchedule());
        }
        private IEnumerator ExecuteSchedule()
        {
            _scheduledDurationHasElapsed = false;
            ActionStartSignal.value.Invoke(agent, agent, true);
            _actionStartTime = TimeManager.CurrentTime;
            // Removing the handler before adding it keeps it subscribed only once, even if a
            // previous run left it attached.
            TimeManager.OnTimeChanged -= CheckScheduledDurationHasElapsed;
            TimeManager.OnTimeChanged += CheckScheduledDurationHasElapsed;
            
            // NPC Interact Marker체크 후 상호작용 진행
            if (SearchingInteractionMarker(out var interactionMarker))
            {
                interactionMarker.StartInteraction(agent.gameObject);
            }
            
            // Animator 체크 후 에니메이션 재생
            if (agent.transform.TryGetComponent<Animator>(out var animator))
            {
                animator.SetFloat(_lookXHash, LookDirectionVector.value.x);
                animator.SetFloat(_lookYHash, LookDirectionVector.value.y);
                if (!string.IsNullOrEmpty(AnimationName.value))
                {
                    animator.Play(AnimationName.value);
                }
            }
            
            // 스케줄 수행이 끝나면 상호작용 종료 후 시간 이벤트 제거
            yield return new WaitUntil(() => _scheduledDurationHasElapsed);
            // The marker is looked up again because the object may have been deactivated during
            // the wait. An inactive object gets no FinishInteraction.
            if (SearchingInteractionMarker(out interactionMarker))
            {
                interactionMarker.FinishInteraction();
            }
            TimeManager.OnTimeChanged -= CheckScheduledDurationHasElapsed;
            EndAction();
        }
        protected override void OnStop()
        {
            ClearPreviousContext();
        }
        private void ClearPreviousContext()
        {
            if (_scheduleCoroutine != null)
            {
                StopCoroutine(_scheduleCoroutine);
                // After a normal finish the flag is true and the coroutine has already called
                // FinishInteraction, so this skips a second call. The reference is not cleared
                // after a normal finish, which is why this branch can still run then.
                if (!_scheduledDurationHasElapsed && SearchingInteractionMarker(out var interactionMarker))
                {
                    interactionMarker.FinishInteraction();
                }
                TimeManager.OnTimeChanged -= CheckScheduledDurationHasElapsed;
                _scheduleCoroutine = null;
            }
        }
        private void CheckScheduledDurationHasElapsed()
        {
            // For example, with MinutesToGo 30, 29 elapsed minutes returns early, and 30 or more
            // sets the flag. The flag is reset only when a new run starts.
            var elapsedTime = _actionStartTime.GetElapsedMinute(TimeManager.CurrentTime);
            if (elapsedTime < MinutesToGo.value)
            {
                return;
            }
            _scheduledDurationHasElapsed = true;
        }
        /// <summary>
        /// 이벤트를 수행할 NPC의 <see cref="NPCInteractionMarker"/>컴포넌트를 찾습니다.
        /// </summary>
        /// <param name="interactionMarker"> 향후 사용할 상호작용 마커. </param>
        /// <returns> 찾았다면 True, 그렇지 않다면 false. </returns>
        private bool SearchingInteractionMarker(out NPCInteractionMarker interactionMarker)
        {
            interactionMarker = null;
            // Short-circuits: a missing parameter or an object with activeSelf false yields false
            // without looking up the component.
            return !GameObjectToInteract.isNoneOrNull && GameObjectToInteract.value.activeSelf &&
                   GameObjectToInteract.value.transform.TryGetComponent(out interactionMarker);
        }
    }
}
