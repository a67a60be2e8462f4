using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.Grabbing.UI
{
    /// <summary>
    /// 내려놓기 인디케이터의 UI를 표현하는 컴포넌트
    /// </summary>
    public class ReleaseIndicatorView : MonoBehaviour
    {
        /// <summary>
        /// Lazily created in UpdateTrajectory, so it stays null until the first visible update.
        /// </summary>
        private MaterialPropertyBlock _materialPropertyBlock;

        #region AboutField
        private const string FOLDOUT_LABEL_UNITY_EVENT = "그래픽 처리 관련 유니티 이벤트";

        [field: SerializeField, Label("궤적 렌더러")]
        public LineRenderer Trajectory { get; private set; }

        [field: SerializeField, Label("목표 인디케이터")]
        public Transform TargetIndicator { get; private set; }

        /// <summary>
        /// FormerlySerializedAs keeps values saved under the old field names; removing it loses
        /// existing scene wiring.
        /// </summary>
        [field: SerializeField, Foldout(FOLDOUT_LABEL_UNITY_EVENT), Label("인디케이터가 표시될 때"), FormerlySerializedAs("UnityEvent_OnShow")]
        public UnityEvent Event_OnShow { get; private set; }

        [field: SerializeField, Foldout(FOLDOUT_LABEL_UNITY_EVENT), Label("인디케이터가 숨겨질 때"), FormerlySerializedAs("UnityEvent_OnHide")]
        public UnityEvent Event_OnHide { get; private set; }

        [field: SerializeField, Foldout(FOLDOUT_LABEL_UNITY_EVENT), Label("내려놓을 수 있어 질 때"), FormerlySerializedAs("UnityEvent_OnCanRelease")]
        public UnityEvent Event_OnCanRelease { get; private set; }

        [field: SerializeField, Foldout(FOLDOUT_LABEL_UNITY_EVENT), Label("내려놓을 수 없게 될 때"), FormerlySerializedAs("UnityEvent_OnCannotRelease")]
        public UnityEvent Event_OnCannotRelease { get; private set; }

        [field: SerializeField, Foldout(FOLDOUT_LABEL_UNITY_EVENT), Label("[고급 기능] 표시 상태가 전환 되었을 때"), FormerlySerializedAs("UnityEvent_OnDisplayStateChanged")]
        public UnityEvent<ReleaseIndicator.DisplayEventType> Event_OnDisplayStateChanged { get; private set; }
        #endregion 


        /// <summary>
        /// Listeners added at runtime are cleared so the destroyed view keeps no references alive
        /// through its events.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Event_OnShow?.RemoveAllListeners();
            Event_OnHide?.RemoveAllListeners();
            Event_OnCanRelease?.RemoveAllListeners();
            Event_OnCannotRelease?.RemoveAllListeners();
            Event_OnDisplayStateChanged?.RemoveAllListeners();
        }

        /// <summary>
        /// <see cref="ReleaseIndicator"/>의 표시 상태가 '숨김'에서 '표시'로 전환되었을 때
        /// </summary>
        public virtual void OnShow()
        {
            Event_OnShow?.Invoke();
        }

        /// <summary>
        /// <see cref="ReleaseIndicator"/>의 표시 상태가 '표시'에서 '숨김'으로 전환되었을 때
        /// </summary>
        public virtual void OnHide()
        {
            Event_OnHide?.Invoke();
        }

        /// <inheritdoc cref="OnCannotRelease"/>
        /// <remarks>'아무 것도 들고 있지 않은 경우'엔 호출하지 않습니다.</remarks>
        public virtual void OnCanRelease()
        {
            Event_OnCanRelease?.Invoke();
        }

        /// <summary>
        /// '물체를 든 상태'에서 <see cref="GrabbableObject"/>의 '내려놓기 가능' 상태가 '비활성화'되었을 때
        /// </summary>
        public virtual void OnCannotRelease()
        {
            Event_OnCannotRelease?.Invoke();
        }

        /// <inheritdoc cref="ReleaseIndicator.Event_OnDisplayStateChanged"/>
        public virtual void OnDisplayStateChanged(ReleaseIndicator.DisplayEventType type)
        {
            Event_OnDisplayStateChanged?.Invoke(type);
        }

        /// <summary>
        /// 내려 놓는 위치를 나타내는 궤적을 그리거나 재설정합니다.
        /// </summary>
        /// <param name="visible">궤적을 표시할 지 여부</param>
        /// <param name="ownerPosition">궤적의 시작지점</param>
        /// <param name="dropLocation">궤적의 끝지점</param>
        public virtual void UpdateTrajectory(bool visible, Vector3 ownerPosition, Vector3 dropLocation)
        {
            if (!Trajectory) return;

            if (!visible)
            {
                // Zero positions hides the line without disabling the renderer, so the next
                // visible call only needs to restore the count.
                Trajectory.positionCount = 0;
                return;
            }

            // The property block is created once and reused, so each visible update allocates
            // nothing new.
            _materialPropertyBlock = _materialPropertyBlock ?? new MaterialPropertyBlock();

            // The current block is read first so values other renderers or scripts already set on
            // it are kept; only the two positions are overwritten.
            Trajectory.GetPropertyBlock(_materialPropertyBlock);
            _materialPropertyBlock.SetVector("_PlayerPosition", ownerPosition); // 궤적을 그리는 물체의 위치 (플레이어)
            // TargetIndicator is read without a null check, so a visible trajectory requires it to
            // be assigned even though Trajectory alone is checked.
            _materialPropertyBlock.SetVector("_IndicatorPosition", TargetIndicator.position); // 궤적을 그리는 곳
            Trajectory.SetPropertyBlock(_materialPropertyBlock);

            // Always a straight two-point line from owner to drop point; any curve must come from
            // the material using the two positions set above.
            Trajectory.positionCount = 2;
            Trajectory.SetPosition(0, ownerPosition);
            Trajectory.SetPosition(1, dropLocation);
        }
    }
}
