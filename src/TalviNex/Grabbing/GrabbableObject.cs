using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.Grabbing.Data;
using TalviNex.Interaction;
using TalviNex.Layered2DSystem;
using static TalviNex.StatusEffect;
using TalviNex.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.Grabbing
{
    /// <summary>
    /// 들리거나 내려놓아질 수 있는 오브젝트에 부착되는 컴포넌트입니다.
    /// </summary>
    [ExecuteAlways, RequireComponent(typeof(Rigidbody2D))]
    public class GrabbableObject : MonoBehaviour
    {
        /// <summary>
        /// <see cref="IsThrowable"/>의 백킹 필드 이름입니다.
        /// </summary>
        private const string NAMEOF_IS_THROWABLE = "<IsThrowable>k__BackingField";

        /// <summary>
        /// 이벤트 폴드아웃 라벨입니다.
        /// </summary>
        private const string FOLDOUT_LABEL_EVENT = "이벤트";

        /// <summary>
        /// 오브젝트의 그랜드 트랜스폼 바닥 트랜스폼의 초기 로컬 위치 값입니다.
        /// 이 값이 null 이면, 바닥 트랜스폼이 지정되지 않았음을 의미합니다.
        /// </summary>
        private Vector3? _groundInitialPosition;

        /// <summary>
        /// 던지기 연출이 재생되고 있을 때 연출 코루틴을 가리키는 레퍼런스입니다.
        /// </summary>
        private Coroutine _throwingSequence;

        /// <summary>
        /// 오브젝트를 던질 때 오브젝트의 바닥 위치를 보정하기 위하여 임시 생성되는 컨테이너 트랜스폼 레퍼런스입니다.
        /// </summary>
        private Transform _throwingSequenceContainerTransform;

        /// <summary>
        /// Grabber 들기 애니메이션
        /// </summary>
        /// <remarks>
        /// 이는 물체가 잡기자에 의해 들렸을 때 연출을 위해 동시에 진행되는 애니메이션을 의미합니다.<br/>
        /// 이 속성을 비워 놓으면, 애니메이션 연출이 되지 않습니다.<br/>
        /// 모든 캐릭터가 애니메이터에 공용으로 등록해뒀을 때 재생되어야 하는 애니메이션이어야 합니다.
        /// </remarks>
        [field: SerializeField, Label("Grabber 들기 애니메이션")
            , Tooltip("물체가 들렸을 때 전환 과정에서 실행할 애니메이션 이름입니다.")]
        public string GrabberAnimationName { get; protected set; }

        /// <summary>
        /// 물체 프리셋
        /// </summary>
        /// <remarks>
        /// 이 값이 null이 아니면, 물체의 프리셋 데이터 값과 <see cref="BodyDataOffset"/>에 더하여 값을 계산합니다.
        /// </remarks>
        [field: SerializeField, Label("물체 프리셋")
                , Tooltip("물체가 들렸을 때 잡은 대상의 손 위치와 자연스럽게 보이도록 조정하는 설정 에셋입니다.")
                , Expandable]
        public GrabbableObjectDataPreset BodyData { get; protected set; }

        /// <summary>
        /// 물체 프리셋에 더할 오프셋
        /// </summary>
        /// <remarks>
        /// 사용 중인 몸체 프리셋 에셋에 더하는 값입니다.<br/>
        /// 프리셋 에셋이 없는 경우, 이 값만이 사용됩니다.
        /// </remarks>
        [field: SerializeField, Label("물체 프리셋에 더할 오프셋")
                , Tooltip("사용 중인 몸체 프리셋 에셋에 더하는 값입니다.\n프리셋 에셋이 없는 경우, 이 값만이 사용됩니다.")]
        public GrabbableObjectData BodyDataOffset { get; protected set; }

        /// <summary>
        /// 물체의 바닥 트랜스폼
        /// </summary>
        [field: SerializeField, Label("물체의 바닥 트랜스폼")
            , Tooltip("물체가 놓여진 상태거나 들렸을 때, 그 바닥의 위치에 배치되는 트랜스폼을 지정합니다.\n반드시 해당 컴포넌트의 직계 자식 트랜스폼을 사용해야 합니다.")]
        public Transform GroundTransform { get; private set; }

        /// <summary>
        /// 상호작용 컴포넌트
        /// </summary>
        [field: SerializeField, Label("상호작용 컴포넌트")
            , Tooltip("상호작용 신호를 처리하는 데 사용할 컴포넌트입니다.")]
        public Interactable Interactable { get; private set; }

        /// <summary>
        /// 물체 충돌체
        /// </summary>
        /// <remarks>
        /// 이 속성의 게임 오브젝트가 비활성화 되어도 그랩/릴리즈 동작이 가능해야 하기에, 같은 계층 내가 아니어도 됩니다.
        /// </remarks>
        [field: SerializeField, Label("물체 충돌체")
            , Tooltip("물체가 들릴 때 비활성화 되는 장애물 콜라이더 컴포넌트입니다.")]
        public Collider2D ObstacleCollider { get; private set; }

        /// <summary>
        /// 내려놓기 추가 감지 레이어
        /// </summary>
        [field: SerializeField, Label("내려놓기 추가 감지 레이어")
            , Tooltip("내려놓을 때 기본적으로 드는 이와 들은 물체 충돌체의 레이어를 기준으로 내려놓을 수 있는 지 감지합니다.\n여기에서 추가로 감지하려는 레이어를 지정할 수 있습니다.")]
        public LayerMask AdditionalReleaseScanLayers { get; protected set; }

        /// <summary>
        /// 내려놓기 추가 감지 태그 목록
        /// </summary>
        [field: SerializeField, Label("내려놓기 추가 감지 태그 목록")
            , Tooltip("내려놓을 때 기본적으로 드는 이와 들은 물체 충돌체의 태그 목록를 기준으로 내려놓을 수 있는 지 감지합니다.\n여기에서 추가로 감지하려는 태그 목록를 지정할 수 있습니다.")]
        public List<string> AdditionalReleaseScanTags { get; protected set; } = new();

        /// <summary>
        /// 동작 불가 지역 감지 레이어
        /// </summary>
        [field: SerializeField, FormerlySerializedAs("<InvalidRegionLayers>k__BackingField"), Label("동작 불가 지역 감지 레이어")
            , Tooltip("물체 잡기자가 잡기와 내려놓기 동작이 불가능하도록 만드는 추가 지역 감지 레이어를 지정합니다.")]
        public LayerMask InvalidRegionScanLayers { get; protected set; }

        /// <summary>
        /// 동작 불가 지역 태그 목록
        /// </summary>
        [field: SerializeField, Label("동작 불가 지역 태그 목록")
            , Tooltip("물체 잡기자가 잡기와 내려놓기 동작이 불가능하도록 만드는 추가 지역 태그 목록를 지정합니다.")]
        public List<string> InvalidRegionTags { get; protected set; } = new();

        /// <summary>
        /// 던지는 물체
        /// </summary>
        /// <remarks>
        /// 물체 잡기자가 물체를 들었을 때, 그 들린 물체를 던질 수 있는지의 여부입니다.<br/>
        /// 이 속성이 false인 경우, 물체를 들려진 상태에서 <see cref="ObjectGrabber.LetGo"/>로 인한 물체 내려 놓기만 가능합니다.<br/>
        /// 이 속성이 true라면, 추가로 <see cref="ObjectGrabber.Grab"/>는 던지기로 전환되어 던지기 시도가 실행되며,<br/>
        /// <see cref="ObjectGrabber.LetGo"/>는 실행되지 않게 합니다.<br/>
        /// 던지기 기능의 경우, 고유하게 필드나 똥을 조준하여 던질 수 있도록 하는 용도로 사용할 수 있습니다.
        /// <br/><br/>
        /// ※ 던지는 물건에 대한 기본 피격 감지 대신<br/>
        /// 사용하려는 게임 내 캐릭터별 전용 피격 감지 코드로 대체해야 함을 주의하십시오.
        /// </remarks>
        [field: SerializeField, Label("던지는 물체")
            , Tooltip("물체 잡기자가 내려놓기 대신에 던지기로 동작하도록 하는 설정입니다.")]
        public bool IsThrowable { get; protected set; }

        /// <summary>
        /// 던졌을 때 거리
        /// </summary>
        [field: SerializeField, Label("던졌을 때 거리"), Tooltip("물체 잡기자가 던졌을 때, 해당 오브젝트가 날아가는 비거리 입니다."), ShowIf(NAMEOF_IS_THROWABLE), Min(0)]
        public float ThrowDistance { get; protected set; } = 5f;

        /// <summary>
        /// 물약 사용 시 던졌을 때 추가되는 거리
        /// </summary>
        [field: SerializeField, Label("물약 사용 시 던졌을 때 추가되는 거리"), Tooltip("물체 잡기자가 물약 효과를 받고 있을 때, 해당 오브젝트가 날아가는 비거리에 더해질 수치입니다."), ShowIf(NAMEOF_IS_THROWABLE), Min(0)]
        public float AdditionalThrowDistance { get; protected set; } = 3f;

        /// <summary>
        /// 낙하까지 걸리는 시간
        /// </summary>
        [field: SerializeField, Label("낙하까지 걸리는 시간"), Tooltip("물체 잡기자가 던졌을 때, 해당 오브젝트가 땅에 닿기까지 걸리는 시간입니다."), ShowIf(NAMEOF_IS_THROWABLE), Min(0.1f)]
        public float ThrowDuration { get; protected set; } = 1f;

        /// <summary>
        /// 던져질 때 막힘을 감지 할 레이어
        /// </summary>
        [field: SerializeField, FormerlySerializedAs("<ThrowObstacleLayers>k__BackingField"), Label("던져질 때 막힘을 감지 할 레이어")
                , Tooltip("물체가 던져졌을 때 막혀야 되는 콜라이더를 감지하려는 레이어를 설정합니다."), ShowIf(NAMEOF_IS_THROWABLE)]
        public LayerMask ThrowObstacleScanLayers { get; protected set; }

        /// <summary>
        /// 던져질 때 막히는 태그 목록
        /// </summary>
        [field: SerializeField, Label("던져질 때 막히는 태그 목록")
            , Tooltip("물체가 던져졌을 때 막혀야 되는 콜라이더의 태그 목록을 설정합니다."), ShowIf(NAMEOF_IS_THROWABLE)]
        public List<string> ThrowObstacleScanTags { get; protected set; } = new();

        /// <summary>
        /// 안전 영역 무시 (콜라이더 주의)
        /// </summary>
        /// <remarks>
        /// 이 속성이 true인 경우, 잡은 물체를 내려놓을 때, 무조건 알려진 착지 가능 범위 내에 있든 아니든 내려놓기를 할 수 있습니다.
        /// </remarks>
        [field: SerializeField, Label("안전 영역 무시 (콜라이더 주의)")
            , Tooltip("물체 잡기자가 내려놓을 때 잡기자의 안전 영역을 무시할 지의 여부입니다.")]
        public bool IgnoreSafeArea { get; protected set; }

        /// <summary>
        /// [레거시 지원] 부모 기억 안 함
        /// </summary>
        [field: SerializeField, Label("[레거시 지원] 부모 기억 안 함")]
        public bool IgnoreOrigin { get; protected set; }

        /// <summary>
        /// 잡기자와 동일한 계층 유지
        /// </summary>
        [field: SerializeField, Label("잡기자와 동일한 계층 유지")]
        public bool FollowSameHierarchyLocationByGrabber { get; private set; }

        /// <summary>
        /// 던지기 기본 동작을 실행시킬 지의 여부
        /// </summary>
        /// <remarks>
        /// 이 값이 false면, 던지기 관련 연출을 제어하는 모든 동작이 실행되지 않습니다.
        /// </remarks>
        [SerializeField, Label("기본 던지기 동작 사용")]
        private bool _useDefaultThrowingSequence = true;

        /// <summary>
        /// <para>실제 물체의 몸체 반경 </para>
        /// <para>실제 반경과, <see cref="BodyData"/>의 반경, <see cref="BodyDataOffset"/>의 반경을 모두 합친 값입니다.</para>
        /// </summary>
        public virtual float BodyRadius =>
            (BodyData ? BodyData.BodyRadius : 0)
            + BodyDataOffset.BodyRadius;

        /// <summary>
        /// <para>실제 그림자의 깊이 너비 </para>
        /// <para>실제 그림자 깊이 너비와, <see cref="BodyData"/>의 그림자 깊이 너비, <see cref="BodyDataOffset"/>의 그림자 깊이 너비 모두 합친 값입니다.</para>
        /// </summary>
        public virtual float FakeDepthWidth =>
            (BodyData ? BodyData.FakeDepthWidth : 0f)
            + BodyDataOffset.FakeDepthWidth;

        /// <summary>
        /// <para>바닥을 기준으로 한 구 상단까지의 Y 간격 </para>
        /// <para>실제 구 상단까지의 간격과 <see cref="BodyData"/>의 간격, <see cref="BodyDataOffset"/>의 간격을 모두 합친 값입니다.</para>
        /// </summary>
        public virtual float RadiusOffsetY =>
            (BodyData ? BodyData.RadiusOffsetY : 0f)
            + BodyDataOffset.RadiusOffsetY;

        /// <summary>
        /// <para>몸체 기준을 체크하기 위한 오프셋 </para>
        /// </summary>
        /// <remarks>
        /// <para>이 속성 오프셋을 몸체 충돌체에 혹은 오브젝트를 잡은 잡은 속성체에 이동 좌표를 맞추면 제일 유리합니다.</para>
        /// <para>스냅 처리가 실행된 이후(<see cref="GrabbableObjectSnapper"/>)에 <see cref="BodyRadius"/>로 접붙일 수 있을 때, 동작을 실제로 허용합니다.</para>
        /// </remarks>
        public virtual Vector2 CenterOffset =>
            (BodyData ? BodyData.CenterOffset : Vector2.zero)
            + BodyDataOffset.CenterOffset;

        /// <summary>
        /// <para>안전 영역 중심이 위치해야 되는 좌표 </para>
        /// <para>실제 스냅된 좌표와,<see cref="BodyData"/>의 좌표, <see cref="BodyDataOffset"/>의 좌표를 모두 합친 값입니다.</para>
        /// </summary>
        /// <remarks>
        /// 이 속성은 착지점에 판정될 사각 영역의 중심입니다.<br/>
        /// 착지점이 플레이어에게 어색하거나, 플레이어가 잡은 대상과 충돌하지 않게 하기 위해<br/>
        /// 이 속성을 사각 영역에 충분히 들어갈 근처 배경 타일 이동 좌표 또는 일반 3D 물체의 이동 좌표를 입력해야 합니다.<br/>
        /// 이 속성을 0으로 설정한 경우 <see cref="RadiusOffsetY"/>를 더한 <see cref="CenterOffset"/>라고 생각하면 됩니다.
        /// </remarks>
        public virtual Vector2 SafeAreaCenter =>
            (BodyData ? BodyData.SafeAreaCenter : Vector2.zero)
            + BodyDataOffset.SafeAreaCenter;

        /// <summary>
        /// <para>안전 영역 크기</para>
        /// <para>실제 안전 크기와,<see cref="BodyData"/>의 크기, <see cref="BodyDataOffset"/>의 크기를 모두 합친 값입니다.</para>
        /// </summary>
        public virtual Vector2 SafeAreaSize =>
            (BodyData ? BodyData.SafeAreaSize : Vector2.zero)
            + BodyDataOffset.SafeAreaSize;

        /// <summary>
        /// 이 물체를 현재 들고 있는 그랩자를 기억합니다.
        /// </summary>
        public ObjectGrabber Grabber { get; protected set; }

        /// <summary>
        /// <see cref="GroundTransform"/>을 지정했다면, 그 지정된 트랜스폼의 초깃값을 반환합니다.
        /// </summary>
        /// <remarks>
        /// 던지기 연출 계산전에 위치가 변경되었을 아닐까 걱정되어 재보정을 해주기 위함으로 사용합니다.
        /// </remarks>
        public Vector3 GroundInitialPosition => _groundInitialPosition.GetValueOrDefault();

        /// <summary>
        /// 오브젝트가 던져져서 날아가고 있는지의 여부
        /// </summary>
        public bool IsFlying => _throwingSequence is not null;

        /// <summary>
        /// 가장 최근 오브젝트가 날아간 방향
        /// </summary>
        public Vector3 RecentFlyingDirection { get; private set; }

        /// <summary>
        /// 이 물체가 잡을 수 있는 상태인지 체크합니다.
        /// </summary>
        public virtual bool IsGrabbable
        {
            get
            {
                // The object cannot be grabbed while its throw is still flying. An object that is
                // not throwable ignores the flight state.
                return gameObject.activeInHierarchy
                       && InteractableEnabled
                       && (!IsThrowable || (IsThrowable && _throwingSequence is null));
            }
        }

        /// <summary>
        /// 상호작용을 동작시킬 수 있는 상태인지의 여부를 나타냅니다.
        /// </summary>
        /// <remarks>
        /// 글로벌하게 은폐되거나 하지 않을 때까지 잡을 수 있는 상태인지를 나타냅니다.
        /// </remarks>
        public virtual bool InteractableEnabled
        {
            // This depends on Interactable having been assigned. Awake disables the object when
            // none can be found.
            get => Interactable.gameObject.activeInHierarchy;
            set => Interactable.gameObject.SetActive(value);
        }

        /// <summary>
        /// 던지기 실행 중일 때 날아가는 비거리
        /// </summary>
        public float ThrowingDistance { get; protected set; }

        /// <summary>
        /// 물체가 던져졌을 때 날아가는 연출 중에 해당 오브젝트가 착지하게 될 위치
        /// </summary>
        /// <remarks>
        /// <para>
        /// 물체 잡기자 본인과 해당 투척물이 충돌했을 때,<br/>
        /// 상대방을 밀쳐내기 위해 아이템이 던져지고 있는 연출이 재생되고 있을 때를 계산하기 위하여 제공됩니다.
        /// </para>
        /// <para>
        /// 이 속성의 값은 <see cref="ThrowingSequence"/> 함수가 코루틴으로 동작될 때만 유지됩니다.<br/>
        /// 오브젝트가 던져질 수 있는 환경적 요인 때문에 연출 동작이 취소된 경우 이 속성의 값도 마찬가지로 취소됩니다.
        /// </para>
        /// </remarks>
        public Vector3 EstimatedThrowingDestination { get; protected set; }

        /// <summary>
        /// 물체가 던져지고 있는 연출이 실행되기까지 걸릴 시간
        /// </summary>
        public float ThrowingDuration { get; protected set; }

        /// <summary>
        /// 물체가 들려질 때
        /// </summary>
        [field: Foldout("이벤트"), Label("물체가 들려질 때"), SerializeField, FormerlySerializedAs("<UnityEvent_OnGrab>k__BackingField")]
        public UnityEvent<ObjectGrabber> Event_OnGrab { get; private set; }

        /// <summary>
        /// 물체가 내려질 때
        /// </summary>
        [field: Foldout("이벤트"), Label("물체가 내려질 때"), SerializeField, FormerlySerializedAs("<UnityEvent_OnRelease>k__BackingField")]
        public UnityEvent<ObjectGrabber> Event_OnRelease { get; private set; }

        /// <summary>
        /// 물체가 들기 전 연출이 실행될 때
        /// </summary>
        /// <remarks>
        /// 물체 잡기자가 잡기 버튼을 입력한 다음 물체가 시야각 내에 들어왔을 때만 이벤트가 발생합니다.
        /// </remarks>
        [field: Foldout("이벤트"), Label("물체가 들기 전 연출이 실행될 때"), SerializeField, FormerlySerializedAs("<UnityEvent_OnEffectBeforeGrab>k__BackingField")]
        public UnityEvent<ObjectGrabber> Event_OnEffectBeforeGrab { get; private set; }

        /// <summary>
        /// 물체가 들려지기 직전일 때
        /// </summary>
        [field: Foldout("이벤트"), Label("물체가 들려지기 직전일 때"), SerializeField]
        public UnityEvent<ObjectGrabber> Event_OnBeforeGrab { get; private set; }

        /// <summary>
        /// 물체가 내려지기 직전일 때
        /// </summary>
        [field: Foldout("이벤트"), Label("물체가 내려지기 직전일 때"), SerializeField]
        public UnityEvent<ObjectGrabber> Event_OnBeforeRelease { get; private set; }

        /// <summary>
        /// 물체가 던져질 때
        /// </summary>
        [field: Foldout("이벤트"), Label("물체가 던져질 때"), SerializeField]
        public UnityEvent<ObjectGrabber> Event_OnThrow { get; private set; }

        /// <summary>
        /// 물체가 날아가 떨어졌을 때
        /// </summary>
        [field: Foldout("이벤트"), Label("물체가 날아가 떨어졌을 때"), SerializeField]
        public UnityEvent Event_OnThrowLand { get; private set; }

        /// <summary>
        /// [고급 기능] 드는 이의 보는 방향이 바뀔 때
        /// </summary>
        /// <remarks>
        /// <para> 아래 이벤트는 가장 최근 들고 있는 그랩자의 방향을 전달합니다.</para>
        /// <para>
        /// 아래 이벤트는 추후에 FSM에서도 사용이 가능하도록 포워드 컴포넌트가 만들어질 예정입니다.<br/>
        /// 포워드 컴포넌트에 타입명이나 필드의 이름은 이 이벤트를 재정의 하지 않기 바랍니다.
        /// ❗아래 이벤트를 통하여 애니메이션 방향을 갱신하도록 하면 안 됩니다. <br/>
        /// FSM 노드에서는 보는 방향 객체를 받아오지 않기 때문에 불필요한 방향 갱신이 실행됩니다.<br/>
        /// </para>
        /// </remarks>
        [field: Foldout("이벤트"), Label("[고급 기능] 드는 이의 보는 방향이 바뀔 때")
            , InfoBox("아래 이벤트는 추후에 FSM에서도 사용이 가능하도록 포워드 컴포넌트가 만들어질 예정입니다.")
                , SerializeField, FormerlySerializedAs("<UnityEvent_OnUpdateDirection>k__BackingField")]
        public UnityEvent<ObjectGrabber, Vector2> Event_OnUpdateDirection { get; private set; }

        /// <summary>
        /// [고급 기능] 오브젝트가 제거되었을 때
        /// </summary>
        [field: Foldout("이벤트"), Label("[고급 기능] 오브젝트가 제거되었을 때"), SerializeField, FormerlySerializedAs("<UnityEvent_OnDestroy>k__BackingField")]
        public UnityEvent<GrabbableObject> Event_OnDestroy { get; private set; }


        /// <summary>
        /// [고급 기능] 포워드 컴포넌트용 이벤트<br/>
        /// 오브젝트 스냅퍼에서 착지점이 예측되었을 때
        /// </summary>
        public UnityEvent<GrabbableObjectSnapper> ForwardEvent_OnSnapPredicated { get; private set; } = new ();

        /// <summary>
        /// [고급 기능] 포워드 컴포넌트용 이벤트<br/>
        /// 오브젝트 스냅퍼에 의해 착지점에 닿았을 때
        /// </summary>
        public UnityEvent<GrabbableObjectSnapper> ForwardEvent_OnSnap { get; private set; } = new ();

        /// <summary>
        /// [고급 기능] 포워드 컴포넌트용 이벤트<br/>
        /// 오브젝트 트리거가 활성화되었을 때
        /// </summary>
        public UnityEvent<GrabbableObjectTrigger> ForwardEvent_OnTriggerEnter { get; private set; } = new ();

        /// <summary>
        /// [고급 기능] 포워드 컴포넌트용 이벤트<br/>
        /// 오브젝트 트리거가 비활성화되었을 때
        /// </summary>
        public UnityEvent<GrabbableObjectTrigger> ForwardEvent_OnTriggerExit { get; private set; } = new ();

        /// <summary>
        /// [고급 기능] 포워드 컴포넌트용 이벤트<br/>
        /// 오브젝트 트리거 충돌체에 물체가 닿았을 때
        /// </summary>
        public UnityEvent<GrabbableObjectTrigger> ForwardEvent_OnTriggerLand { get; private set; } = new ();

        /// <summary>
        /// [고급 기능] 포워드 컴포넌트용 이벤트<br/>
        /// 오브젝트 트리거 충돌체에 떨어진 물체가 착지 범위 바깥으로 이탈했을 때
        /// </summary>
        public UnityEvent<GrabbableObjectTrigger> ForwardEvent_OnTriggerRise { get; private set; } = new ();

        /// <summary>
        /// 착지 지점의 트리거 충돌체를 감지할 때 사용할 결과 배열
        /// </summary>
        protected Collider2D[] _overlapBoxResults = new Collider2D[10];

        /// <summary>
        /// 게임 오브젝트가 로딩되었을 때
        /// </summary>
        protected virtual void Awake()
        {
            // Without a Rigidbody2D, the whole object is disabled and setup stops.
            if (!gameObject.TryGetComponent(out Rigidbody2D _))
            {
                Debug.LogError($"[{nameof(GrabbableObject)}] Rigidbody2D 컴포넌트가 없습니다.", gameObject);
                gameObject.SetActive(false);
                return;
            }

            if (!Interactable)
            {
                // A fallback search that includes inactive children, since the Interactable may
                // sit on a disabled child.
                Interactable = GetComponentInChildren<Interactable>(true);
                if (!Interactable)
                {
                    Debug.LogError($"[{nameof(GrabbableObject)}] Interactable 컴포넌트가 없습니다.", gameObject);
                    gameObject.SetActive(false);
                    return;
                }
            }

            // The ground's rest position is captured only once and only in play mode. Edit-mode
            // runs under ExecuteAlways leave it unset.
            if (Application.isPlaying && GroundTransform && !_groundInitialPosition.HasValue)
            {
                _groundInitialPosition = GroundTransform.localPosition;
            }
        }

        /// <summary>
        /// 게임 오브젝트가 제거되었을 때
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Listeners are dropped on destroy, so references held through the events do not keep
            // other objects alive.
            Event_OnGrab?.RemoveAllListeners();
            Event_OnRelease?.RemoveAllListeners();
            Event_OnEffectBeforeGrab?.RemoveAllListeners();
            Event_OnBeforeGrab?.RemoveAllListeners();
            Event_OnBeforeRelease?.RemoveAllListeners();
            Event_OnThrow?.RemoveAllListeners();
            Event_OnThrowLand?.RemoveAllListeners();
            Event_OnUpdateDirection?.RemoveAllListeners();
            Event_OnDestroy?.RemoveAllListeners();

            ForwardEvent_OnSnapPredicated?.RemoveAllListeners();
            ForwardEvent_OnSnap?.RemoveAllListeners();
            ForwardEvent_OnTriggerEnter?.RemoveAllListeners();
            ForwardEvent_OnTriggerExit?.RemoveAllListeners();
            ForwardEvent_OnTriggerLand?.RemoveAllListeners();
            ForwardEvent_OnTriggerRise?.RemoveAllListeners();
        }

        /// <summary>
        /// 게임 오브젝트가 비활성화 되었을 때
        /// </summary>
        /// <remarks>
        /// <para>
        /// 물체 던짐 연출이 실행되는 도중에<br/>
        /// <see cref="GameObject.SetActive"/> 등을 호출하여 게임 오브젝트를 비활성화 하게 된 경우
        /// 던지기 연출 코루틴 실행을 잃게 되므로 착지 보정을 수행하기 위하여
        /// 게임 오브젝트가 비활성화 되면 던지기 연출을 강제 취소하여 형상을 유지하는 보장을 강제합니다.
        /// </para>
        /// </remarks>
        protected virtual void OnDisable()
        {
            // A coroutine is lost when its object is disabled, so the flight is ended here to
            // restore the collider, the ground position and the hierarchy.
            FinishThrowSequence();
        }

        /// <summary>
        /// 물체를 던지는 연출을 시작합니다.
        /// </summary>
        /// <param name="grabber"></param>던질 때 잡는 대상 <param name="snapper"></param>스냅 여부 <param name="container"></param>그랩자의 상위 트랜스폼 <param name="direction"></param>던지는 방향
        internal void StartThrowSequence(ObjectGrabber grabber, GrabbableObjectSnapper snapper, Transform container, Vector3 direction)
        {
            // Any flight still running is ended first, so its container is freed and its land
            // event fires before new values overwrite the shared fields.
            FinishThrowSequence();
            // The factors must be set before Event_OnThrow is invoked, so listeners can read
            // ThrowingDistance, ThrowingDuration and EstimatedThrowingDestination.
            UpdateThrowingSequenceFactors(grabber, snapper, container, direction);

            Event_OnThrow?.Invoke(grabber);

            if (_useDefaultThrowingSequence)
            {
                // The direction is normalized here, so the per-step movement equals
                // ThrowingDistance times rate.
                _throwingSequence = StartCoroutine(ThrowingSequence(grabber, snapper, container, direction.normalized));
            }
            else
            {
                // With the default sequence off, the object is put straight into its landed state.
                // No land event is raised and no triggers are told.
                SetAsLanded();
            }
        }

        /// <summary>
        /// 던지기 연출을 강제로 덮어씌웁니다.
        /// </summary>
        private void FinishThrowSequence()
        {
            // This does nothing when no flight is running. That makes it safe to call from
            // OnDisable, OnGrab and StartThrowSequence.
            if (_throwingSequence is null)
            {
                return;
            }

            // The handle is cleared before SetAsLanded and the event, so IsFlying and IsGrabbable
            // already report "not flying" to land listeners.
            StopCoroutine(_throwingSequence);
            _throwingSequence = null;
            SetAsLanded();
            Event_OnThrowLand?.Invoke();
        }

        /// <summary>
        /// 해당 오브젝트를 강제로 착지 상태로 만듭니다.
        /// </summary>
        private void SetAsLanded()
        {
            if (ObstacleCollider)
            {
                ObstacleCollider.enabled = true;
            }

            if (GroundTransform)
            {
                // The ground transform goes back to the local position captured in Awake. If none
                // was captured, it goes to zero.
                GroundTransform.localPosition = GroundInitialPosition;
            }

            if (_throwingSequenceContainerTransform)
            {
                // The object is moved up to the container's parent while keeping its world
                // position. The temporary container is then destroyed, so it never outlives the
                // flight.
                transform.SetParent(_throwingSequenceContainerTransform.parent, true);
                Destroy(_throwingSequenceContainerTransform.gameObject);
                _throwingSequenceContainerTransform = null;
            }
        }

        /// <summary>
        /// 던지기 연출 코루틴이 실행되기 전에 계산하기 위한 물체가 날아가는 연출 계산에 필요한 요소들을 갱신합니다.
        /// </summary>
        /// <param name="grabber"></param>던질 때 잡는 대상 <param name="snapper"></param>스냅 여부 <param name="container"></param>그랩자의 상위 트랜스폼 <param name="direction"></param>던지는 방향
        private void UpdateThrowingSequenceFactors(ObjectGrabber grabber, GrabbableObjectSnapper snapper, Transform container, Vector3 direction)
        {
            _throwingSequenceContainerTransform = container;
            RecentFlyingDirection = direction;
            float distance;
            float originalDistance = ThrowDistance;

            // The potion bonus increases the full range. That range is also the divisor for the
            // duration.
            if (grabber.HasLightHandsPotionStatusEffect)
            {
                originalDistance += AdditionalThrowDistance;
            }

            /*
             * 스냅 위치가 있다면 컨테이너에서 스냅 위치까지의 거리를 사용하고,
             * 그게 아니라면 잡기자 위치를 원점으로 남은 비거리를 계산합니다.
             */

            if (snapper)
            {
                // With a snapper, the distance runs from the container to the snap point, lowered
                // by RadiusOffsetY to reach the ground point. It ignores the configured range, so
                // a snap target can be nearer or farther than ThrowDistance.
                distance = (snapper.SnapPosition + (Vector3.down * RadiusOffsetY) - container.position).magnitude;
            }
            else
            {
                // Without a snapper, the range left over is the full range minus how far the
                // container already sits from the grabber. For example, range 5 and a container
                // 1.5 away give 3.5.
                distance = originalDistance - ((container.position - grabber.transform.position).magnitude);
                distance = Mathf.Min(distance, originalDistance);
            }

            // The travelled distance is never negative. If the container already sits past the
            // full range, the object does not move.
            ThrowingDistance = Mathf.Max(distance, 0f);

            /* Throwing Sequence Waypoint를 계산하기 위한 포인트 계산 */
            EstimatedThrowingDestination = transform.parent.position + (direction * ThrowingDistance);
            // Flight time scales with the share of the full range actually travelled. For example,
            // ThrowDuration 1, a range of 8 and a distance of 4 give 0.5 seconds. This uses the
            // uncapped distance, not ThrowingDistance.
            ThrowingDuration = ThrowDuration * (distance / originalDistance);
        }

        /// <summary>
        /// 물체가 던져지는 연출을 보여주는 코루틴입니다.
        /// </summary>
        /// <param name="grabber"></param>물체 잡기자 <param name="snapper"></param>스냅 여부 <param name="container"></param>그랩자의 상위 트랜스폼 <param name="direction"></param>던지는 방향
        private IEnumerator ThrowingSequence(ObjectGrabber grabber, GrabbableObjectSnapper snapper, Transform container, Vector3 direction)
        {
            // Steps run on the fixed update so movement and casts stay in step with physics.
            var frameRef = new WaitForFixedUpdate();
            float t = 0f;
            var x = new ThrowingSequenceContext
            {
                container = container
                , p = this
                , direction = direction
                , grabber = grabber
                , boxCastResults = new RaycastHit2D[10]
                , contactFilter = new ContactFilter2D
                {
                    useTriggers = true
                    , useLayerMask = true
                    , layerMask = ThrowObstacleScanLayers
                }
                , bodyStartLocalPosition = transform.localPosition
                , groundStartLocalPosition = GroundTransform ? GroundTransform.localPosition : Vector3.zero
            };

            // The loop also stops if the container is destroyed while the object is in flight.
            while (x.container)
            {
                // The obstacle collider is switched off again on every step, so code that
                // re-enables it mid-flight cannot make it block its own cast.
                if (ObstacleCollider)
                {
                    ObstacleCollider.enabled = false;
                }

                float prevTime = t;
                // t is capped at ThrowingDuration, so the last step covers only the leftover time.
                // Summed over the loop, the rates add up to 1, which moves the container exactly
                // ThrowingDistance.
                t = Mathf.Min(t + UnityEngine.Time.fixedDeltaTime, ThrowingDuration);
                // rate is this step's share of the whole flight. For example, with fixedDeltaTime
                // 0.02 and ThrowingDuration 0.5, each full step is 0.04, or 4% of
                // ThrowingDistance.
                float rate = (t - prevTime) / ThrowingDuration;

                // 던지기 SnapMode일 때는 던지기 로직을 물체가 도착 지점에 도달하도록 계속 발동시킵니다.
                if (!snapper || (snapper && !snapper.ForceSnapMode))
                {
                    /* 이번 프레임에 진행할 경로상의 충돌체 탐색 */
                    int castCount = Evaluate_ThrowingPathScan(ThrowingDistance * rate, ref x);
                    for (int i = 0; i < castCount; i++)
                    {
                        RaycastHit2D hit2D = x.boxCastResults[i];

                        // 막히는 충돌체가 감지되면, 이번 프레임의 이동량을 줄이고 탐색을 중단합니다.
                        if (Evaluate_ThrowingContainer(hit2D.collider, ref x) == false)
                        {
                            // When a hit blocks the path, this step's movement fraction is clamped
                            // between 0 and its planned value, so the object never moves further
                            // than planned and never moves backwards.
                            rate = Mathf.Clamp(hit2D.distance / ThrowingDistance, 0f, rate);
                            break;
                        }
                    }
                }

                // 착지 직전 구간에서는 물체와 바닥 트랜스폼을 원래 위치로 보간합니다.
                Evaluate_ThrowingFootExtend(t, ref x);

                x.container.position += x.direction * (ThrowingDistance * rate);
                yield return frameRef;

                if (t >= ThrowingDuration)
                {
                    break;
                }
            }

            // The final pose is applied once more after the loop. This covers a loop that ended
            // because the container was destroyed before t reached the duration.
            Evaluate_ThrowingFootExtend(ThrowingDuration, ref x);

            // 연출을 마치고, 착지 지점의 트리거에 착지 이벤트를 전달합니다.
            FinishThrowSequence();
            BroadcastTriggerEvent(x.grabber, snapper);
        }

        /// <summary>
        /// 현재 위치의 트리거 컴포넌트에 물체의 착지 또는 이탈을 알립니다.
        /// </summary>
        /// <param name="grabber"></param>물체 잡기자
        /// <param name="snapper"></param>스냅 여부
        /// <param name="isRise"></param>착지했는지 이탈했는지의 여부
        public void BroadcastTriggerEvent(ObjectGrabber grabber, GrabbableObjectSnapper snapper = null, bool isRise = false)
        {
            /* 스냅퍼가 있다면, 착지점으로 스냅해야 함 */
            if (snapper)
            {
                Vector3 snapPosition = snapper.SnapPosition + (Vector3.down * RadiusOffsetY);

                /* 던지는 물체가 스냅 위치에서 너무 멀리 떨어졌다면, 강제로 스냅을 강행하지 않음 */
                if (!IsThrowable || Vector3.Distance(snapPosition, transform.position) < 0.25f)
                {
                    transform.position = snapPosition;
                    snapper.OnSnap(grabber, this);
                }
            }

            Vector3 scale = transform.localScale;
            // The safe area is scaled by the local scale per axis. For example, a size of (2, 1)
            // at a scale of (0.5, 0.5) is checked as (1, 0.5).
            var detectionSize = SafeAreaSize * scale;
            var detectionOffset = SafeAreaCenter * scale;

            ContactFilter2D contactFilter2D = new ()
            {
                useTriggers = true
                , useLayerMask = true
                , layerMask = GrabbingSettings.EventTriggerMask
            };

            // Only the first 10 overlapping colliders are handled, because the shared result array
            // holds 10 entries.
            int length = Layered2DPhysics.OverlapBox(transform.position.z, transform.position + (Vector3) detectionOffset, detectionSize, 0f, contactFilter2D, _overlapBoxResults);
            if (length == 0)
            {
                return;
            }

            for (int i = 0; i < length; i++)
            {
                Collider2D collider2D = _overlapBoxResults[i];
                // A collider that has no GrabbableObjectTrigger, or whose trigger refuses this
                // grabber and object, is skipped.
                if (!collider2D.TryGetComponent(out GrabbableObjectTrigger triggerComponent)
                    || !triggerComponent.IsTriggerable(grabber, this))
                {
                    continue;
                }

                // isRise selects the leave notice. The default is the land notice.
                if (isRise)
                {
                    triggerComponent.OnObjectRise(grabber, this);
                }
                else
                {
                    triggerComponent.OnObjectLand(grabber, this);
                }
            }
        }

        /// <summary>
        /// 현재 오브젝트가 잡기자에 의해 잡혔을 때, 그랩 처리를 실행합니다.
        /// </summary>
        /// <param name="sender"></param>오브젝트를 잡은 잡기자
        public virtual void OnGrab(ObjectGrabber sender)
        {
            // Grabbing by the current grabber is ignored, so the events do not fire twice.
            if (sender == Grabber)
            {
                return;
            }

            // A grab during a flight ends that flight first. This restores the transforms before
            // the obstacle collider is switched off for carrying.
            FinishThrowSequence();
            if (ObstacleCollider)
            {
                ObstacleCollider.enabled = false;
            }

            Grabber = sender;
            Event_OnGrab?.Invoke(sender);
        }

        /// <summary>
        /// 현재 오브젝트가 잡기자에 의해 놓여졌을 때, 그랩 처리를 실행합니다.
        /// </summary>
        /// <param name="sender"></param>오브젝트를 놓은 잡기자
        public virtual void OnRelease(ObjectGrabber sender)
        {
            // Only the current grabber can release the object. Calls from any other sender are
            // ignored.
            if (sender != Grabber)
            {
                return;
            }

            if (ObstacleCollider)
            {
                ObstacleCollider.enabled = true;
            }

            // Grabber is cleared before Event_OnRelease, so listeners see the object as already
            // free.
            Grabber = null;
            Event_OnRelease?.Invoke(sender);
        }

        internal void OnEffectBeforeGrab(ObjectGrabber sender)
        {
            // These pre-grab notices are skipped for the grabber that already holds the object.
            if (sender == Grabber)
            {
                return;
            }

            Event_OnEffectBeforeGrab?.Invoke(sender);
        }

        internal void OnBeforeGrab(ObjectGrabber sender)
        {
            if (sender == Grabber)
            {
                return;
            }

            Event_OnBeforeGrab?.Invoke(sender);
        }

        internal void OnBeforeRelease(ObjectGrabber sender)
        {
            // The pre-release notice only fires for the current grabber.
            if (sender != Grabber)
            {
                return;
            }

            Event_OnBeforeRelease?.Invoke(sender);
        }

        /// <summary>
        /// 현재 오브젝트가 잡기자에 의해 보는 곳이 바뀌었을 때, 연출 처리를 할 경우 실행합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="direction"></param>
        public virtual void OnUpdateDirection(ObjectGrabber sender, Vector2 direction)
        {
            Event_OnUpdateDirection?.Invoke(sender, direction);
        }

        /// <summary>
        /// 포워드 컴포넌트에서 사용하려는 착지점 예측 랜더러 스프라이트 활성화 시 실행될 작업입니다.
        /// </summary>
        public virtual void Forward_OnSnapPredicated(GrabbableObjectSnapper sender)
        {
            ForwardEvent_OnSnapPredicated?.Invoke(sender);
        }

        /// <summary>
        /// 포워드 컴포넌트에서 사용하려는 착지점에 닿았을 때 연출 처리를 할 경우 실행합니다.
        /// </summary>
        /// <param name="sender"></param>
        public virtual void Forward_OnSnap(GrabbableObjectSnapper sender)
        {
            ForwardEvent_OnSnap?.Invoke(sender);
        }

        /// <summary>
        /// 포워드 컴포넌트에서 사용하려는 트리거가 활성화되었을 때 연출 처리를 할 경우 실행합니다.
        /// </summary>
        /// <param name="sender"></param>
        public virtual void Forward_OnTriggerEnter(GrabbableObjectTrigger sender)
        {
            ForwardEvent_OnTriggerEnter?.Invoke(sender);
        }

        /// <summary>
        /// 포워드 컴포넌트에서 사용하려는 트리거가 비활성화되었을 때 연출 처리를 할 경우 실행합니다.
        /// </summary>
        /// <param name="sender"></param>
        public virtual void Forward_OnTriggerExit(GrabbableObjectTrigger sender)
        {
            ForwardEvent_OnTriggerExit?.Invoke(sender);
        }

        /// <summary>
        /// 포워드 컴포넌트에서 사용하려는 트리거에 착지했을 때 연출 처리를 할 경우 실행합니다.
        /// </summary>
        /// <param name="sender"></param>
        public virtual void Forward_OnTriggerLand(GrabbableObjectTrigger sender)
        {
            ForwardEvent_OnTriggerLand?.Invoke(sender);
        }

        /// <summary>
        /// 포워드 컴포넌트에서 사용하려는 트리거에서 이탈했을 때 연출 처리를 할 경우 실행합니다.
        /// </summary>
        /// <param name="sender"></param>
        public virtual void Forward_OnTriggerRise(GrabbableObjectTrigger sender)
        {
            ForwardEvent_OnTriggerRise?.Invoke(sender);
        }

        /// <summary>
        /// OnDrawGizmosSelected
        /// </summary>
        public virtual void OnDrawGizmosSelected()
        {
            Transform t = transform;
            Vector3 center = CenterOffset;
            Vector3 offset = Vector3.up * RadiusOffsetY;
            Gizmos.color = Color.magenta;

            // The first line is drawn in world offset without rotation. The lines after it use
            // TransformPoint, which applies scale and rotation.
            Gizmos.DrawLine(center + t.position, t.TransformPoint(center + offset));
            Gizmos.DrawLine(t.TransformPoint(center + offset), t.TransformPoint(center + offset + (Vector3.left * BodyRadius)));

            // The body is drawn as an ellipse whose vertical radius is BodyRadius scaled by
            // FakeDepthWidth. This is the faked depth.
            var circleSize = new Vector2(BodyRadius, BodyRadius * FakeDepthWidth);

            Vector3 EvaluateCirclePoint(float normal)
            {
                return new Vector3(Mathf.Sin(Mathf.PI * 2f * normal) * circleSize.x, Mathf.Cos(Mathf.PI * 2f * normal) * circleSize.y);
            }

            Vector3 compare = offset + EvaluateCirclePoint(0f);

            // The ellipse is drawn as 32 line segments, running from angle 0 back to a full turn.
            for (float i = 1f; i <= 32f; i++)
            {
                Vector3 goal = offset + EvaluateCirclePoint(i / 32f);
                Gizmos.DrawLine(t.TransformPoint(center + compare), t.TransformPoint(center + goal));
                compare = goal;
            }

            /* 안전 영역 영역 */

            Gizmos.color = Color.red;
            Vector2 safePosition = SafeAreaCenter;
            Vector2 safeSize = SafeAreaSize;

            var safeRect = new Vector2[4];
            // Corners 0 and 2 are the opposite corners of the safe area. Corners 1 and 3 are built
            // from their mixed x and y values.
            safeRect[0] = safePosition - (safeSize / 2f);
            safeRect[2] = safePosition + (safeSize / 2f);
            safeRect[1] = new Vector2(safeRect[0].x, safeRect[2].y);
            safeRect[3] = new Vector2(safeRect[2].x, safeRect[0].y);

            Gizmos.DrawLine(t.TransformPoint(safeRect[1]), t.TransformPoint(safeRect[2]));
            Gizmos.DrawLine(t.TransformPoint(safeRect[0]), t.TransformPoint(safeRect[3]));
            Gizmos.DrawLine(t.TransformPoint(safeRect[1]), t.TransformPoint(safeRect[0]));
            Gizmos.DrawLine(t.TransformPoint(safeRect[2]), t.TransformPoint(safeRect[3]));
        }

        /// <summary>
        /// 던지기로 날아가의 기본 계산을 공유하고자 캐싱한 구조체 입니다.
        /// </summary>
        private struct ThrowingSequenceContext
        {
            /// <summary>
            /// 이 물건의 부모 트랜스폼을 가리킵니다.
            /// </summary>
            public Transform container;

            /// <summary>
            /// 이 오브젝트 레퍼런스
            /// </summary>
            public GrabbableObject p;

            /// <summary>
            /// 오브젝트가 날아가는 방향
            /// </summary>
            public Vector3 direction;

            /// <summary>
            /// 캐스팅 시점에 필터링할 레이어를 가지고 있는 필터 레퍼런스
            /// </summary>
            public ContactFilter2D contactFilter;

            /// <summary>
            /// 캐스팅 시점에 결과가 저장되는 배열 레퍼런스
            /// </summary>
            public RaycastHit2D[] boxCastResults;

            /// <summary>
            /// 오브젝트를 잡은 대상
            /// </summary>
            public ObjectGrabber grabber;

            /// <summary>
            /// 던지기 연출 시작 시점의 몸체 트랜스폼의 상대 위치
            /// </summary>
            public Vector3 bodyStartLocalPosition;

            /// <summary>
            /// 던지기 연출 시작 시점의 grounds 트랜스폼의 상대 위치
            /// </summary>
            public Vector3 groundStartLocalPosition;
        }

        /// <summary>
        /// 특정 길이 만큼 던지기 경로상에 충돌체가 감지될 수 있는지 검출하는 기능을 실행합니다.
        /// </summary>
        int Evaluate_ThrowingPathScan(float length, ref ThrowingSequenceContext x) => Layered2DPhysics.BoxCast(x.container.position.z, x.container.position, SafeAreaSize, 0f, x.direction, x.contactFilter, x.boxCastResults, length);

        bool Evaluate_ThrowingContainer(Collider2D collider, ref ThrowingSequenceContext x)
        {
            if (!collider)
            {
                return true;
            }

            GameObject self = gameObject;
            GameObject grabberObject = x.grabber.gameObject;
            Rigidbody2D attachedRigidbody = collider.attachedRigidbody;
            // Hits are compared by the object that owns the attached Rigidbody2D. A child collider
            // of this object or of the grabber therefore counts as self and is ignored.
            GameObject target = attachedRigidbody ? attachedRigidbody.gameObject : collider.gameObject;
            if (target == self || target == grabberObject)
            {
                return true;
            }

            // A hit lets the flight pass only when its collider is a trigger and its tag is not in
            // ThrowObstacleScanTags. Any solid collider on the scanned layers stops the flight,
            // whatever its tag.
            return !ThrowObstacleScanTags.Contains(collider.tag) && collider.isTrigger;
        }

        void Evaluate_ThrowingFootExtend(float time, ref ThrowingSequenceContext x)
        {
            /* 물체가 떨어지는 속도 조정 */
            if (time < ThrowingDuration - 0.3f)
            {
                return;
            }

            // The time factor runs from 0 to 1 over that final window. For example, with a
            // duration of 1 and t = 0.85, the factor is (0.85 - 0.7) / 0.3 = 0.5, and InQuart
            // easing turns it into 0.0625, so the drop speeds up sharply at the end.
            float time_Factor = (time - (ThrowingDuration - 0.3f)) / 0.3f;
            time_Factor = DOVirtual.EasedValue(0f, 1f, Mathf.Clamp01(time_Factor), Ease.InQuart);
            // The body moves toward the container's origin, so it lands exactly where the
            // container ends up.
            transform.localPosition = Vector3.Lerp(x.bodyStartLocalPosition, Vector3.zero, time_Factor);
            if (GroundTransform)
            {
                GroundTransform.localPosition = Vector3.Lerp(x.groundStartLocalPosition, GroundInitialPosition, time_Factor);
            }
        }
    }
}
