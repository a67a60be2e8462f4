/*
 * Lets a character pick up a GrabbableObject, carry it beside the body, and then put it down or
 * throw it. Grab records the object's original parent and sibling index, wraps the object in a new
 * container transform and raises the grab events. LateUpdate then moves that container every
 * frame, based on the looking direction and the body measurements. Release and ForceRelease both
 * ask PredicateCanRelease for a destination; it combines a safe-distance estimate, a box cast,
 * snapper detection, invalid-region tags and safe-area checks. Update notices when a held object
 * has been disabled or destroyed and takes the container apart.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TalviNex.Grabbing.Data;
using TalviNex.Interaction;
using TalviNex.Layered2DSystem;
using static TalviNex.StatusEffect;
using TalviNex.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

namespace TalviNex.Grabbing
{
    public class ObjectGrabber : MonoBehaviour
    {
        /// <summary>
        /// Used as the inspector label of AllowRelease below.
        /// </summary>
        public const string LABEL_ALLOW_RELEASE = "내려놓기 가능";

        [field: SerializeField]
        [field: Label("몸체 프리셋")]
        [field: Tooltip("오브젝트를 들었을 때 캐릭터가 잘 보이도록 조정하는 설정 에셋입니다.")]
        public ObjectGrabberDataPreset BodyData { get; protected set; }

        [field: SerializeField]
        [field: Label("몸체 프리셋에 더할 오프셋")]
        [field: Tooltip("사용 중인 몸체 프리셋 에셋에 더하는 값입니다.\n프리셋 에셋이 없는 경우, 이 값만이 사용됩니다.")]
        public ObjectGrabberData BodyDataOffset { get; protected set; }

        [field: SerializeField]
        [field: FormerlySerializedAs("<InvalidRegionLayers>k__BackingField")]
        [field: Label("동작 불가 지역 감지 레이어")]
        [field: Tooltip("감지하고자 하는 잡기와 내려놓기 동작이 불가능한 지역 레이어를 지정합니다.")]
        public LayerMask InvalidRegionScanLayers { get; protected set; }

        [SerializeField]
        [Label(LABEL_ALLOW_RELEASE)]
        [Tooltip("내려놓기를 할 수 있는지 설정합니다.")]
        public bool AllowRelease = true;

        [field: SerializeField]
        [field: Label("동작 불가 지역 태그 목록")]
        [field: Tooltip("잡기와 내려놓기 동작이 불가능한 지역 태그 목록를 지정합니다.")]
        public List<string> InvalidRegionTags { get; protected set; } = new List<string>();

        [field: SerializeField]
        [field: Label("내려놓기 추가 감지 레이어")]
        [field: Tooltip("내려놓을 때 기본적으로 드는 이와 들은 물체 충돌체의 레이어를 기준으로 내려놓을 수 있는 지 감지합니다.\n여기에서 추가로 감지하려는 레이어를 지정할 수 있습니다.")]
        public LayerMask AdditionalReleaseScanLayers { get; protected set; }

        [field: SerializeField]
        [field: Label("내려놓기 추가 감지 태그 목록")]
        [field: Tooltip("내려놓을 때 기본적으로 드는 이와 들은 물체 충돌체의 태그 목록를 기준으로 내려놓을 수 있는 지 감지합니다.\n여기에서 추가로 감지하려는 레이어를 지정할 수 있습니다.")]
        public List<string> AdditionalReleaseScanTags { get; protected set; } = new List<string>();

        /// <summary>
        /// Each body measurement is the preset value plus the offset value. For example, a preset
        /// BodyRadius of 0.4 and an offset of 0.1 give 0.5. With no preset asset assigned, only the
        /// offset counts, so the result is 0.1.
        /// </summary>
        public virtual float BodyRadius => (BodyData ? BodyData.BodyRadius : 0f) + BodyDataOffset.BodyRadius;
        public virtual float FakeDepthWidth => (BodyData ? BodyData.FakeDepthWidth : 0f) + BodyDataOffset.FakeDepthWidth;
        public virtual float HandHeight => (BodyData ? BodyData.HandHeight : 0f) + BodyDataOffset.HandHeight;
        public virtual Vector2 CenterOffset => (BodyData ? BodyData.CenterOffset : Vector2.zero) + BodyDataOffset.CenterOffset;
        public virtual Vector2 SafeAreaCenter => (BodyData ? BodyData.SafeAreaCenter : Vector2.zero) + BodyDataOffset.SafeAreaCenter;
        public virtual Vector2 SafeAreaSize => (BodyData ? BodyData.SafeAreaSize : Vector2.zero) + BodyDataOffset.SafeAreaSize;
        /// <summary>
        /// This path is not summed like the numeric values. A non-empty offset path wins over the
        /// preset path. When both are empty the result is empty, and the container then stays under
        /// the object's original parent.
        /// </summary>
        public virtual string GrabbedObjectParentPath
        {
            get
            {
                if (!string.IsNullOrEmpty(BodyDataOffset.GrabbedObjectParentPath))
                    return BodyDataOffset.GrabbedObjectParentPath;

                if (BodyData && !string.IsNullOrEmpty(BodyData.GrabbedObjectParentPath))
                    return BodyData.GrabbedObjectParentPath;

                return string.Empty;
            }
        }

        /// <summary>
        /// The handler and definition are read only by HasLightHandsPotionStatusEffect. When the
        /// definition is present, a throw reaches farther.
        /// </summary>
        [SerializeField]
        private StatusEffectHandler _statusEffectHandler;
        [SerializeField]
        private StatusEffectDefinition _statusEffectDefinition;

        public GrabbableObject GrabbingObject { get; protected set; }
        public Transform GrabbingObjectOrigin { get; protected set; }

        /// <summary>
        /// Holds -1 whenever no original placement is recorded. MoveGrabContainerToOrigin resets it
        /// to -1 after using it.
        /// </summary>
        public int GrabbingObjectOriginSiblingIndex { get; protected set; } = -1;
        /// <summary>
        /// The object counts as held only while it exists and is active in the hierarchy. Update
        /// relies on this to notice a held object that was disabled or destroyed.
        /// </summary>
        public bool IsGrabbing => GrabbingObject && GrabbingObject.gameObject.activeInHierarchy;
        /// <summary>
        /// A zero vector and an unchanged value are both ignored, so the last non-zero direction is
        /// kept. A new direction goes to the held object, and the container is moved at once rather
        /// than waiting for LateUpdate.
        /// </summary>
        public virtual Vector2 LookingDirection
        {
            get => _lookingDirection;
            set
            {
                if (_lookingDirection == value || value == default)
                    return;

                _lookingDirection = value;

                if (IsGrabbing)
                    GrabbingObject.OnUpdateDirection(this, value.normalized);

                UpdateGrabbingObjectPosition();
            }
        }

        public bool PreventThrow { get; set; }

        public bool HasLightHandsPotionStatusEffect => _statusEffectHandler.Contains(_statusEffectDefinition);

        private Vector2 _lookingDirection;
        /// <summary>
        /// Built in Grab from the grabber's layer, the object's obstacle collider layer and both
        /// additional release layers. For example, layers 8 and 9 give 256 | 512 = 768, before the
        /// extra masks are added. It is used by the non-throw placement scans.
        /// </summary>
        private LayerMask _currentScanMask;
        protected Transform _grabContainerTransform;

        /// <summary>
        /// Records that a container exists even if its transform has since been destroyed. Update
        /// uses this flag to run CleanUpGrabbingContainer.
        /// </summary>
        private bool _isGrabContainerCreated;

        protected SortingGroup _parentSortingGroup { get; private set; }
        protected SpriteRenderer _parentSpriteRenderer { get; private set; }

        /// <summary>
        /// Fixed ten-slot buffers. IsOnInvalidRegion, CheckScanSnappers and
        /// IsSafeZonePhysicallyOverlap all write into _overlapBoxResults, and each one loops over
        /// its result before another query overwrites it. No more than ten hits are read from one
        /// query.
        /// </summary>
        protected Collider2D[] _overlapBoxResults = new Collider2D[10];
        protected RaycastHit2D[] _boxCastResults = new RaycastHit2D[10];

        private const string FOLDOUT_LABEL_EVENT = "이벤트";
        [field: Foldout(FOLDOUT_LABEL_EVENT)]
        [field: Label("물체를 잡기 직전 연출")]
        [field: SerializeField]
        [field: FormerlySerializedAs("UnityEvent_OnEffectBeforeGrab")]
        public UnityEvent<GrabbableObject> Event_OnEffectBeforeGrab { get; private set; }
        [field: Foldout(FOLDOUT_LABEL_EVENT)]
        [field: Label("물체를 잡았을 때")]
        [field: SerializeField]
        [field: FormerlySerializedAs("UnityEvent_OnGrab")]
        public UnityEvent<GrabbableObject> Event_OnGrab { get; private set; }
        [field: Foldout(FOLDOUT_LABEL_EVENT)]
        [field: Label("물체를 잡지 못할 때")]
        [field: SerializeField]
        [field: FormerlySerializedAs("UnityEvent_OnGrabFailed")]
        public UnityEvent<GrabbableObject> Event_OnGrabFailed { get; private set; }
        [field: Foldout(FOLDOUT_LABEL_EVENT)]
        [field: Label("물체를 놓았을 때 (null 가능)")]
        [field: Tooltip("외부 요인에 의해 들고 있던 오브젝트가 파괴되었을 때에도 호출됩니다, 이 때에는 null이 인자로 들어옵니다.")]
        [field: SerializeField]
        [field: FormerlySerializedAs("UnityEvent_OnRelease")]
        public UnityEvent<GrabbableObject> Event_OnRelease { get; private set; }
        [field: Foldout(FOLDOUT_LABEL_EVENT)]
        [field: Label("물체를 놓지 못할 때")]
        [field: SerializeField]
        [field: FormerlySerializedAs("UnityEvent_OnReleaseFailed")]
        public UnityEvent<GrabbableObject> Event_OnReleaseFailed { get; private set; }

        /// <summary>
        /// The subscription is made only for objects tagged Player. OnDestroy removes it under the
        /// same tag check.
        /// </summary>
        protected virtual void Awake()
        {
            LoadComponents();

            if (transform.CompareTag("Player"))
            {
                SleepCoroutineEvent.Coroutine_OnBeginFadeOut += EnsurePlayerForceReleaseObject;
            }
        }

        /// <summary>
        /// When nothing is held the coroutine ends at once, without the five-frame wait. Otherwise
        /// it drops the object without trigger events, nudges the whole hierarchy down by 0.01
        /// units, and then yields five null frames.
        /// </summary>
        private IEnumerator EnsurePlayerForceReleaseObject()
        {
            // 잡고 있는 물체를 강제로 놓아 주고, 물리적 쿼리와 트리거 이벤트를 5 프레임 지연시킨 뒤 수면 연출을 시작하도록 합니다.
            if (!IsGrabbing)
                yield break;

            ForceRelease(out _, true);
            transform.root.position += Vector3.down * 0.01f;

            for (var frame = 5; frame > 0; frame--)
                yield return null;
        }

        // Component 불러오기 메서드들은 OnEnable 이벤트가 발생할 때 각 기능끼리 외부 참조를 덜
        // 정적, 동적 전역 참조를 제한적으로 사용할 수 있도록 Awake 단계에서 호출되도록 했습니다.
        // 이 메서드는 게임이 실행된 상태일 때, 런타임 중 자동 할당이 필요할 때, 에디터 환경에서
        // null 참조 오류를 방지하기 위해, 널임이 발생했을 때 이미 불러온 컴포넌트가 있다 하더라도
        // 다시 한 번 참조를 하도록 만들었습니다.
        public virtual void LoadComponents()
        {
            // 부모 중에 SpriteRenderer가 있다면 컴포넌트를 불러옵니다.
            _parentSpriteRenderer = GetComponentInParent<SpriteRenderer>();

            // 부모 중에 SortingGroup 있다면 컴포넌트를 불러옵니다.
            _parentSortingGroup = GetComponentInParent<SortingGroup>();
        }

        /// <summary>
        /// Listeners are removed before the forced release, so destroying the grabber raises no
        /// UnityEvent callbacks. The held object still gets its OnBeforeRelease and OnRelease
        /// calls.
        /// </summary>
        protected virtual void OnDestroy()
        {
            UnloadComponents();

            Event_OnGrab?.RemoveAllListeners();
            Event_OnGrabFailed?.RemoveAllListeners();
            Event_OnRelease?.RemoveAllListeners();
            Event_OnReleaseFailed?.RemoveAllListeners();

            if (IsGrabbing)
                ForceRelease(out _, true);

            // The buffers are set to null after the forced release because that release still runs
            // placement queries on them.
            _boxCastResults = null;
            _overlapBoxResults = null;

            if (transform.CompareTag("Player"))
            {
                SleepCoroutineEvent.Coroutine_OnBeginFadeOut -= EnsurePlayerForceReleaseObject;
            }
        }

        public virtual void UnloadComponents()
        {
            // 불러온 SpriteRenderer 컴포넌트의 참조를 해제합니다.
            _parentSpriteRenderer = null;

            // 불러온 SortingGroup 컴포넌트의 참조를 해제합니다.
            _parentSortingGroup = null;
        }

        /// <summary>
        /// An interaction is ignored while the component is disabled, or when the target is not a
        /// grabbable interactable. A target that has a grabber animation name is not grabbed here;
        /// only the pre-grab effect event and the object's OnEffectBeforeGrab are run.
        /// </summary>
        public void Interactor_OnInteract(Interactable interactable)
        {
            if (!enabled)
                return;

            if (interactable is not GrabbableObjectInteractable gTarget || !gTarget.IsGrabbable)
                return;

            var grabbableObject = gTarget.GrabbableObject;

            if (!string.IsNullOrEmpty(grabbableObject.GrabberAnimationName))
            {
                Event_OnEffectBeforeGrab.Invoke(grabbableObject);
                grabbableObject.OnEffectBeforeGrab(this);
                return;
            }

            Grab(grabbableObject);
        }

        /// <summary>
        /// Does nothing while something is already held. The invalid-region test runs around the
        /// grabber's own body, and it runs before the null check. If another grabber holds the
        /// object, that grabber is made to let go first, with triggers suppressed.
        /// </summary>
        public void Grab(GrabbableObject grabbableObject)
        {
            if (IsGrabbing)
                return;

            if (IsOnInvalidRegion(grabbableObject))
            {
                BroadcastGrabFailedEvent(grabbableObject);
                return;
            }

            if (!grabbableObject)
            {
                Debug.LogError("[ObjectGrabber.Grab] 잡을 대상이 유효하지 않습니다.", gameObject);
                return;
            }

            var otherGrabber = grabbableObject.Grabber;

            if (otherGrabber && otherGrabber != this)
            {
                otherGrabber.ForceRelease(out _, true);
            }

            // GrabbingObject must be set before OnBeforeGrab and the container setup, because both
            // the later broadcast and UpdateGrabbingObjectPosition read it.
            GrabbingObject = grabbableObject;
            _currentScanMask =
                1 << gameObject.layer
                | 1 << grabbableObject.ObstacleCollider.gameObject.layer
                | AdditionalReleaseScanLayers
                | grabbableObject.AdditionalReleaseScanLayers;

            GrabbingObject.OnBeforeGrab(this);
            _grabContainerTransform = Grab_SetupGrabContainer(grabbableObject);
            BroadcastGrabEvent(grabbableObject);
        }

        /// <summary>
        /// Builds the container at the object's own place in the hierarchy, so the object keeps its
        /// draw order among its siblings. If GrabbedObjectParentPath resolves under this transform,
        /// the container moves there instead. A path that does not resolve only logs a warning.
        /// </summary>
        private Transform Grab_SetupGrabContainer(GrabbableObject grabbingTarget)
        {
            GrabbingObjectOrigin = grabbingTarget.transform.parent;
            GrabbingObjectOriginSiblingIndex = grabbingTarget.transform.GetSiblingIndex();
            var container = new GameObject(grabbingTarget.name + " (Grabbed)");
            var containerTransform = container.transform;

            containerTransform.SetParent(GrabbingObjectOrigin);

            var bodyParentPath = GrabbedObjectParentPath;
            if (!string.IsNullOrEmpty(bodyParentPath))
            {
                var bodyParentTransform = transform.Find(bodyParentPath);

                if (bodyParentTransform)
                {
                    containerTransform.SetParent(bodyParentTransform);
                }
                else
                {
                    Debug.LogWarning($"[ObjectGrabber] 들 수 있는 물체가 있을 경로(자신/{bodyParentPath})를 찾을 수 없습니다, 기본 동작으로 처리합니다.");
                }
            }

            // The recorded sibling index is applied in whichever parent was finally chosen.
            containerTransform.SetSiblingIndex(GrabbingObjectOriginSiblingIndex);
            grabbingTarget.transform.SetParent(containerTransform);
            Grab_OnSetupGrabContainer(container, grabbingTarget);

            _isGrabContainerCreated = true;
            return containerTransform;
        }

        /// <summary>
        /// A SortingGroup on a parent is preferred over a SpriteRenderer on a parent. When neither
        /// exists, no SortingGroup is added and the container sorts by its own children.
        /// </summary>
        protected virtual void Grab_OnSetupGrabContainer(GameObject containerObject, GrabbableObject grabbingTarget)
        {
            // 기존 오프셋 단계에 있던 sortingOrder를 사용합니다.
            var sortingLayerID = 0;
            var sortingOrder = 0;
            var hasSortingLayer = false;

            if (_parentSortingGroup)
            {
                sortingLayerID = _parentSortingGroup.sortingLayerID;
                sortingOrder = _parentSortingGroup.sortingOrder;
                hasSortingLayer = true;
            }
            else if (_parentSpriteRenderer)
            {
                sortingLayerID = _parentSpriteRenderer.sortingLayerID;
                sortingOrder = _parentSpriteRenderer.sortingOrder;
                hasSortingLayer = true;
            }

            if (hasSortingLayer)
            {
                var sortingGroup = containerObject.AddComponent<SortingGroup>();
                sortingGroup.sortingLayerID = sortingLayerID;
                sortingGroup.sortingOrder = sortingOrder;
            }
        }

        /// <summary>
        /// 이 메서드는 검출 범위 내에 발판이 있다면 자석처럼 붙습니다. 그렇지 않은 경우에는
        /// LookingDirection 값에 따라 어느 정도의 힘으로 들었던 물체를 놓을 지 결정합니다.
        /// </summary>
        public void Release()
        {
            Release(out var _);
        }

        /// <summary>
        /// 이 메서드는 검출 범위 내에 발판이 있다면 자석처럼 붙습니다. 그렇지 않은 경우에는
        /// LookingDirection 값에 따라 어느 정도의 힘으로 들었던 물체를 놓을 지 결정합니다.
        /// </summary>
        public void Release(out bool isSucceed)
        {
            // isSucceed stays false on every early return: when nothing is held, when release is
            // disabled, and when the placement check fails.
            isSucceed = false;

            if (!GrabbingObject)
            {
                Debug.LogWarning("[ObjectGrabber.Release] 잡은 대상이 없습니다.", gameObject);
                return;
            }

            if (!AllowRelease)
                return;

            // PreventThrow is passed through, so the check uses the same throw or place mode that
            // the branch below uses.
            if (!PredicateCanRelease(
                    LookingDirection,
                    out var releasePosition,
                    out var snapper,
                    preventThrow: PreventThrow))
            {
                BroadcastReleaseFailedEvent();
                return;
            }

            GrabbingObject.OnBeforeRelease(this);

            // The throw branch hands the container to StartThrowSequence and clears the grabber's
            // own reference. This stops Update and Release_UnpackGrabContainer from destroying a
            // container the throw sequence still uses.
            if (!PreventThrow && GrabbingObject.IsThrowable)
            {
                if (!GrabbingObject.IgnoreOrigin)
                    MoveGrabContainerToOrigin();

                // The throw direction points from the body centre toward the chosen release point.
                // If a snapper pulled the destination aside, the direction follows the snapper
                // instead of LookingDirection.
                var bodyOrigin = transform.TransformPoint(CenterOffset);
                var throwDirection = (releasePosition - bodyOrigin).normalized;

                GrabbingObject.StartThrowSequence(this, snapper, _grabContainerTransform, throwDirection);
                _grabContainerTransform = null;
                _isGrabContainerCreated = false;
                // ignoreTriggers is true here, so the broadcast skips the snapper and the trigger
                // event. The snapper is then told separately, after the release event.
                BroadcastReleaseEvent(GrabbingObject, snapper, true);

                if (snapper)
                    snapper.OnSnapPredicated(this, GrabbingObject);
            }
            else
            {
                Release_UnpackGrabContainer(releasePosition);
                BroadcastReleaseEvent(GrabbingObject, snapper);
            }

            GrabbingObject = null;
            isSucceed = true;
        }

        /// <summary>
        /// worldPositionStays is false, so the container keeps its local position under the
        /// original parent. The origin fields are cleared, so this can only move the container once
        /// for each grab.
        /// </summary>
        private void MoveGrabContainerToOrigin()
        {
            _grabContainerTransform.SetParent(GrabbingObjectOrigin, false);
            _grabContainerTransform.SetSiblingIndex(GrabbingObjectOriginSiblingIndex);
            GrabbingObjectOrigin = null;
            GrabbingObjectOriginSiblingIndex = -1;
        }

        /// <summary>
        /// The check always runs in placement mode and is never a throw. isConflicted reports that
        /// a normal release would have failed, but the object is still placed at the computed
        /// position, even when that position is inside an obstacle or an invalid region.
        /// </summary>
        public void ForceRelease(out bool isConflicted, bool ignoreTriggers = false)
        {
            if (!GrabbingObject)
            {
                Debug.LogWarning("[ObjectGrabber.Release] 잡은 대상이 없습니다.", gameObject);
                isConflicted = false;
                return;
            }

            isConflicted = !PredicateCanRelease(LookingDirection, out var releasePosition, out var snapper, ignoreTriggers, preventThrow: true);
            // An inactive object makes PredicateCanRelease return the default position, so the
            // object's current world position is used instead.
            if (!IsGrabbing)
                releasePosition = GrabbingObject.transform.position;
            GrabbingObject.OnBeforeRelease(this);
            Release_UnpackGrabContainer(releasePosition);
            BroadcastReleaseEvent(GrabbingObject, snapper, ignoreTriggers);
            GrabbingObject = null;
        }

        /// <summary>
        /// Does nothing unless the object is still a direct child of the container. In that case
        /// the container and the flag are left in place, and a later CleanUpGrabbingContainer call
        /// removes them.
        /// </summary>
        private void Release_UnpackGrabContainer(Vector3 placeLocation)
        {
            if (GrabbingObject.transform.parent != _grabContainerTransform)
                return;

            // The container is moved back to the original parent first, so the reads of
            // _grabContainerTransform.parent below place the object under that original parent.
            // With IgnoreOrigin set, the object stays under whatever parent the container had.
            if (!GrabbingObject.IgnoreOrigin)
                MoveGrabContainerToOrigin();

            var placingTargetTransform = GrabbingObject.transform;
            var placingSurface = GrabbingObject.GroundTransform;

            // Restores the ground child that UpdateGrabbingObjectPosition had shifted down to hand
            // height.
            if (placingSurface)
                placingSurface.localPosition = GrabbingObject.GroundInitialPosition;

            placingTargetTransform.SetParent(_grabContainerTransform.parent, false);
            placingTargetTransform.SetSiblingIndex(_grabContainerTransform.transform.GetSiblingIndex());
            placingTargetTransform.position = placeLocation;

            // Reparenting removes the child from the container, so GetChild(0) always reaches the
            // next remaining child. World positions are kept, so any other children stay where
            // they are on screen.
            while (_grabContainerTransform.childCount > 0)
            {
                var grabbingMember = _grabContainerTransform.GetChild(0);
                grabbingMember.SetParent(_grabContainerTransform.parent, true);
                grabbingMember.SetSiblingIndex(_grabContainerTransform.transform.GetSiblingIndex());
            }

            Destroy(_grabContainerTransform.gameObject);
            _grabContainerTransform = null;
            _isGrabContainerCreated = false;
        }

        /// <summary>
        /// Works out where the held object would land for a direction; this has no side effects on
        /// the hierarchy. Steps: a safe distance clear of both safe areas; for a throw, at least
        /// the throw distance; then a box cast that shortens it to the first obstacle. A snapper
        /// found at that point can replace the destination. A ForceSnapMode snapper returns true at
        /// once and skips the region and overlap checks.
        /// </summary>
        public bool PredicateCanRelease(Vector2 direction, out Vector3 finalPosition, out GrabbableObjectSnapper snapper, bool ignoreTriggers = false, bool preventThrow = false)
        {
            finalPosition = default;
            snapper = null;

            if (!IsGrabbing)
                return false;

            // Using localScale means that parent scaling is ignored in these sizes and offsets.
            var releaseAsThrow = !preventThrow && GrabbingObject.IsThrowable;
            direction = direction.normalized;

            var bodyTransform = transform;
            var placingTargetTransform = GrabbingObject.transform;

            var actorScale = bodyTransform.localScale;
            var placeableScale = placingTargetTransform.localScale;

            var bodySafeAreaSize = SafeAreaSize * (Vector2)actorScale;
            var placingSafeAreaSize = GrabbingObject.SafeAreaSize * (Vector2)placeableScale;
            var placingSafeAreaCenter = GrabbingObject.SafeAreaCenter * (Vector2)placeableScale;

            // 몸체 무게중심 위치를 기준으로 내려놓으며,
            // 손에서 들었을 시 X 축을 기준으로 관측될 몸체 넓이에 비례하여 Radius 값이 증가합니다.
            var bodyCenterOffset = CenterOffset * (Vector2)actorScale;
            var bodyOrigin = bodyTransform.position + (Vector3)bodyCenterOffset;

            var throwingDistance = CalculateSafeZoneDistance(direction, bodySafeAreaSize, placingSafeAreaSize);
            
            if (releaseAsThrow)
            {
                // For example, a ThrowDistance of 3 plus an AdditionalThrowDistance of 1 with the
                // status effect gives 4. Max against a safe distance of 0.77 keeps 4, and a
                // box-cast hit at 1.5 then shortens it to 1.5.
                var effectiveThrowDistance = GrabbingObject.ThrowDistance;
                if (HasLightHandsPotionStatusEffect)
                {
                    effectiveThrowDistance += GrabbingObject.AdditionalThrowDistance;
                }
                throwingDistance = Mathf.Max(effectiveThrowDistance, throwingDistance);
            }

            // 안전 거리를 보장하는 상황에서 던지는 결정 위치
            Vector3 releaseDestination = direction * throwingDistance;
            // 안전 거리를 보장하는 상황을 감안하며, 주변 환경을 투시하여 감지된 위치
            throwingDistance = ScanPlacementDistance(bodyOrigin, direction, placingSafeAreaSize, throwingDistance, releaseAsThrow);
            // 그래서 최종적으로 감지된 던지는 거리를 기준으로 계산된 위치
            releaseDestination = direction * throwingDistance;

            if (!ignoreTriggers && CheckScanSnappers(
                    bodyOrigin + releaseDestination,
                    placingSafeAreaSize,
                    out snapper))
            {
                releaseDestination = snapper.SnapPosition - bodyOrigin;

                if (snapper.ForceSnapMode)
                {
                    // ObjectGrabberData.SafeAreaCenter의 값에 따라
                    // 안전 지대의 Center의 새 위치만큼 오브젝트가 내려놓아 집니다.
                    finalPosition = bodyOrigin + releaseDestination - (Vector3)placingSafeAreaCenter;
                    return true;
                }
            }

            // ObjectGrabberData.SafeAreaCenter의 값에 따라
            // 안전 지대의 Center의 새 위치만큼 오브젝트가 내려놓아 집니다.
            finalPosition = bodyOrigin + releaseDestination - (Vector3)placingSafeAreaCenter;

            // 일반 발판이나, 스냅되지 않은 안전 지대 영역을 기준으로 내려놓을 곳 위치로 바꿔줍니다.
            releaseDestination = bodyOrigin + releaseDestination;

            // Like Grab, this tests the area around the grabber's body, not the destination.
            if (IsOnInvalidRegion(GrabbingObject))
                return false;

            var bodySafeAreaRect = new Rect(
                bodyOrigin - (Vector3)(bodySafeAreaSize / 2f),
                bodySafeAreaSize);
            var placingSafeAreaRect = new Rect(
                releaseDestination - (Vector3)(placingSafeAreaSize / 2f),
                placingSafeAreaSize);

            // The two rects are kept apart only by the unshortened safe distance. If the box cast
            // shortened the distance, they can overlap. For example, a safe distance of 0.77 cut
            // to 0.3 by a hit makes the rects meet, and the release is refused.
            if (!GrabbingObject.IgnoreSafeArea)
            {
                if (IsSafeZoneOverlap(bodySafeAreaRect, placingSafeAreaRect))
                    return false;

                // Throws skip the physical test at the landing point because their scan already
                // used the throw obstacle layers.
                if (!releaseAsThrow && IsSafeZonePhysicallyOverlap(releaseDestination, placingSafeAreaSize, releaseAsThrow))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Projects each half-size onto the absolute direction and adds a 0.02 gap. With direction
        /// (1,0), body (1,2) and object (0.5,0.5), the result is 0.5 + 0.25 + 0.02 = 0.77. With
        /// direction (0.6,0.8), the same sizes give 1.1 + 0.35 + 0.02 = 1.47.
        /// </summary>
        private float CalculateSafeZoneDistance(Vector2 direction, Vector2 bodySafeZoneSize, Vector2 placingSafeZoneSize)
        {
            var dir = new Vector2(Mathf.Abs(direction.x), Mathf.Abs(direction.y));
            var bodySafeDistance = Vector2.Dot(bodySafeZoneSize / 2f, dir);
            var placingSafeDistance = Vector2.Dot(placingSafeZoneSize / 2f, dir);
            return bodySafeDistance + placingSafeDistance + 0.02f;
        }

        /// <summary>
        /// Returns the smallest hit distance among hits that count, or maxDistance when nothing
        /// counts. Throws use the object's throw obstacle layers, and placement uses the mask built
        /// in Grab. The grabber's own colliders never count.
        /// </summary>
        private float ScanPlacementDistance(Vector3 start, Vector2 direction, Vector2 safeAreaSize, float maxDistance, bool measureThrowState)
        {
            var throwingDistance = maxDistance;
            var scanMask = measureThrowState ? GrabbingObject.ThrowObstacleScanLayers : _currentScanMask;
            var contactFilter = new ContactFilter2D
            {
                useTriggers = true,
                useLayerMask = true,
                layerMask = scanMask
            };

            var results = Layered2DPhysics.BoxCast(start.z, start, safeAreaSize, 0f, direction, contactFilter, _boxCastResults, maxDistance);

            for (var i = 0; i < results; i++)
            {
                var hit = _boxCastResults[i];
                var hitObject = hit.collider;

                if (!IsSelfCollider(hitObject) && !IsIgnorableOnScanPlacement(hitObject, measureThrowState))
                {
                    if (hit.distance <= throwingDistance)
                        throwingDistance = hit.distance;
                }
            }

            return throwingDistance;
        }

        /// <summary>
        /// A solid collider always blocks. A trigger blocks only if its tag is listed: in the
        /// object's throw tags for a throw, or, for a placement, in the grabber's or the object's
        /// additional release tags.
        /// </summary>
        private bool IsIgnorableOnScanPlacement(Collider2D target, bool measureThrowState)
        {
            if (!target.isTrigger)
                return false;

            var targetTag = target.tag;

            if (measureThrowState)
            {
                return !GrabbingObject.ThrowObstacleScanTags.Contains(targetTag);
            }
            else
            {
                var ignoreInGrabber =
                    !AdditionalReleaseScanTags.Contains(targetTag);
                var ignoreInGrabbableObject =
                    !GrabbingObject.AdditionalReleaseScanTags.Contains(targetTag);

                return ignoreInGrabber && ignoreInGrabbableObject;
            }
        }

        /// <summary>
        /// Of the snappers overlapping the object's safe area at the test point, returns the one
        /// whose SnapPosition is closest. A snapper is skipped when it belongs to the grabber or
        /// refuses this grabber and object. Because only a strictly greater distance is skipped, a
        /// later snapper at an equal distance replaces an earlier one.
        /// </summary>
        private bool CheckScanSnappers(
            Vector3 testPosition,
            Vector2 placingSafeAreaSize,
            out GrabbableObjectSnapper snapperTarget)
        {
            snapperTarget = null;

            var contactFilter = new ContactFilter2D
            {
                useTriggers = true,
                useLayerMask = true,
                layerMask = GrabbingSettings.SnapTriggerMask
            };

            var results = Layered2DPhysics.OverlapBox(
                testPosition.z,
                testPosition,
                placingSafeAreaSize,
                0f,
                contactFilter,
                _overlapBoxResults);
            var minDistance = float.MaxValue;

            if (results == 0)
                return false;

            var result = false;

            for (var i = 0; i < results; i++)
            {
                var overlap = _overlapBoxResults[i];

                if (IsSelfCollider(overlap))
                    continue;

                if (!overlap.TryGetComponent<GrabbableObjectSnapper>(out var snapper))
                    continue;

                if (!snapper.IsSnappable(this, GrabbingObject))
                    continue;

                var currentDistance = Vector2.Distance(testPosition, snapper.SnapPosition);

                if (currentDistance > minDistance)
                    continue;

                minDistance = currentDistance;
                snapperTarget = snapper;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Overlaps the body's safe area with the grabber's region layers, and with the target's
        /// layers when a target is given. A collider makes the area invalid only when its layer is
        /// in the mask and its tag is in either tag list. A matching layer alone is not enough.
        /// </summary>
        public bool IsOnInvalidRegion(GrabbableObject grabTarget = null)
        {
            var targetTransform = transform;
            var actorScale = targetTransform.localScale;
            var bodySafeAreaSize = SafeAreaSize * (Vector2)actorScale;
            var bodyCenterOffset = CenterOffset * (Vector2)actorScale;
            var bodyOrigin = targetTransform.position + (Vector3)bodyCenterOffset;

            var scanLayers = InvalidRegionScanLayers;
            if (grabTarget)
            {
                // 마스크 레이어를 통합합니다.
                scanLayers |= grabTarget.InvalidRegionScanLayers;
            }

            var contactFilter = new ContactFilter2D
            {
                useTriggers = true,
                useLayerMask = true,
                layerMask = scanLayers
            };

            var results = Layered2DPhysics.OverlapBox(bodyOrigin.z, bodyOrigin, bodySafeAreaSize, 0f, contactFilter, _overlapBoxResults);

            var result = false;

            for (var i = 0; i < results; i++)
            {
                var overlap = _overlapBoxResults[i];

                if (IsSelfCollider(overlap))
                    continue;

                if (IsIgnorableOnScanInvalidRegion(overlap, grabTarget))
                    continue;

                result = true;
                break;
            }

            return result;
        }

        /// <summary>
        /// Ignorable means the tag is in neither list. With no target, only the grabber's own list
        /// is checked.
        /// </summary>
        private bool IsIgnorableOnScanInvalidRegion(Collider2D target, GrabbableObject grabTarget = null)
        {
            var targetTag = target.tag;
            return !InvalidRegionTags.Contains(targetTag)
                   && (!grabTarget || !grabTarget.InvalidRegionTags.Contains(targetTag));
        }

        /// <summary>
        /// 바디와 놓아질 곳의 안전 구역이 서로 걸치는 지 여부를 확인합니다.
        /// </summary>
        private bool IsSafeZoneOverlap(Rect bodySafeAreaRect, Rect placingSafeAreaRect)
        {
            return bodySafeAreaRect.Overlaps(placingSafeAreaRect);
        }

        /// <summary>
        /// 빈 공간에 놓아질 지점의 물리 충돌을 통한 확인 메서드입니다.
        /// </summary>
        private bool IsSafeZonePhysicallyOverlap(Vector3 safeAreaPosition, Vector2 safeAreaSize, bool measureThrowState)
        {
            var scanMask = measureThrowState ? GrabbingObject.ThrowObstacleScanLayers : _currentScanMask;
            var contactFilter = new ContactFilter2D
            {
                useTriggers = true,
                useLayerMask = true,
                layerMask = scanMask
            };

            var results = Layered2DPhysics.OverlapBox(safeAreaPosition.z, safeAreaPosition, safeAreaSize, 0f, contactFilter, _overlapBoxResults);

            var result = false;

            if (results > 0)
            {
                for (var i = 0; i < results; i++)
                {
                    var overlap = _overlapBoxResults[i];

                    if (!overlap.isTrigger)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Colliders on a rigidbody are judged by the rigidbody's object. So any collider on a
        /// child that shares the grabber's rigidbody counts as self.
        /// </summary>
        private bool IsSelfCollider(Collider2D collider)
        {
            if (collider.attachedRigidbody)
                return collider.attachedRigidbody.gameObject == gameObject;

            return collider.gameObject == gameObject;
        }

        /// <summary>
        /// The order is: the UnityEvent, then the object's OnGrab, then the current direction, then
        /// the object's trigger broadcast with no snapper.
        /// </summary>
        private void BroadcastGrabEvent(GrabbableObject grabbableObject)
        {
            Event_OnGrab?.Invoke(grabbableObject);
            grabbableObject.OnGrab(this);
            GrabbingObject.OnUpdateDirection(this, _lookingDirection.normalized);
            grabbableObject.BroadcastTriggerEvent(this, null, true);
        }

        /// <summary>
        /// Listeners get the object even when it is null, as in CleanUpGrabbingContainer. With
        /// ignoreTriggers set, the snapper and the trigger broadcast are both skipped, so a null
        /// object is never used for them.
        /// </summary>
        private void BroadcastReleaseEvent(GrabbableObject grabbingObject, GrabbableObjectSnapper snapper = null, bool ignoreTriggers = false)
        {
            Event_OnRelease?.Invoke(grabbingObject);

            if (!ignoreTriggers && snapper)
                snapper.OnSnapPredicated(this, grabbingObject);

            if (grabbingObject)
                grabbingObject.OnRelease(this);

            if (!ignoreTriggers)
                grabbingObject.BroadcastTriggerEvent(this, snapper, false);
        }

        /// <summary>
        /// Only raised when nothing is currently held.
        /// </summary>
        private void BroadcastGrabFailedEvent(GrabbableObject grabTarget)
        {
            if (IsGrabbing)
                return;

            Event_OnGrabFailed?.Invoke(grabTarget);
        }

        /// <summary>
        /// Only raised while the held object is still active.
        /// </summary>
        private void BroadcastReleaseFailedEvent()
        {
            if (!IsGrabbing)
                return;

            Event_OnReleaseFailed?.Invoke(GrabbingObject);
        }

        /// <summary>
        /// An object that is disabled but not destroyed is still truthy, so it goes through
        /// ForceRelease. A destroyed object is falsy and leaves only the container flag, which the
        /// cleanup then handles. If ForceRelease could not unpack, the cleanup runs in the same
        /// frame.
        /// </summary>
        protected virtual void Update()
        {
            if (!IsGrabbing)
            {
                if (GrabbingObject)
                {
                    ForceRelease(out var _, true);
                }

                if (_isGrabContainerCreated)
                {
                    CleanUpGrabbingContainer();
                }
            }
        }

        /// <summary>
        /// Moves any leftover children out of the container, keeping their world positions, and
        /// then destroys it. The release event is raised with null and without triggers. The flag
        /// is cleared even when the container transform is already gone.
        /// </summary>
        protected virtual void CleanUpGrabbingContainer()
        {
            // 잡은 건 없지만 컨테이너가 남아있는 상황을 메꾸는 것입니다.
            if (_grabContainerTransform)
            {
                while (_grabContainerTransform.childCount > 0)
                {
                    var child = _grabContainerTransform.GetChild(0);
                    child.SetParent(_grabContainerTransform.parent, true);
                    child.SetSiblingIndex(_grabContainerTransform.transform.GetSiblingIndex());
                }

                Destroy(_grabContainerTransform.gameObject);
            }

            _grabContainerTransform = null;
            _isGrabContainerCreated = false;

            // 밖에서 ForceRelease를 호출한 게 아니라 GrabbingObject가 먼저 사라졌다면
            // OnBeforeRelease가 호출할 기회가 없었으므로 호출해줍니다.

            if (IsGrabbing)
            {
                GrabbingObject.OnBeforeRelease(this);
            }

            BroadcastReleaseEvent(null, ignoreTriggers: true);
        }

        protected virtual void LateUpdate()
        {
            UpdateGrabbingObjectPosition();
        }

        /// <summary>
        /// Positions the held object in the container's local space, at hand height above the
        /// centre offset. It then places the container at the body centre, pushed along the
        /// direction by both radii, with the vertical part scaled by the fake depth widths.
        /// </summary>
        public void UpdateGrabbingObjectPosition()
        {
            // 잡고 있지 않은 경우 실행될 필요가 없는, 잡는 과정의 메서드가 처리된 상황이 아닐 경우
            // UpdateGrabbingObjectPosition 메서드가 실행되면 안 되는 조건들을 탈피했다고 확인되지 않는 이상
            // 이 메서드의 코드가 실행되지 않도록 하는 것이 메서드의 순수함을 보장
            // 쉬게 만들며 다음과 같은 어색한 상황도 방지합니다.
            //  - 방 안에 배치된 무수히 많은 GrabbableObject들이 오직 무게중심 방법에 의지해
            //    특정 신체 기관에 따라 손에서 떨림.
            if (!IsGrabbing || !_grabContainerTransform)
                return;

            var direction = _lookingDirection.normalized;

            var bodyTransform = transform;
            var placingTargetTransform = GrabbingObject.transform;
            var placingSurface = GrabbingObject.GroundTransform;
            
            var placeableScale = placingTargetTransform.localScale;
            // For example, a HandHeight of 1.2 minus a RadiusOffsetY of 0.3 at a y scale of 2
            // gives 0.6.
            var handHeight = HandHeight // 손 감지 높이
                             - GrabbingObject.RadiusOffsetY * placeableScale.y; // 놓여질 감지 Y너비 절반 길이에서 단 한 번의 값만 회수
            
            var actorCenterOffset = (Vector3)CenterOffset;

            // 무게중심의 공간 조정
            placingTargetTransform.localPosition = Vector3.up * (handHeight + actorCenterOffset.y) - (Vector3)GrabbingObject.CenterOffset;
            
            // 몸체를 기준으로 계산된 수치가 손을 기준으로 잡으려는 물체의 위치를 조정합니다.
            // 바라보려는 시선의 방향에 위치한 지표면 위에 놓이도록 조정합니다.
            if (placingSurface)
                placingSurface.localPosition = Vector3.down * (handHeight / placeableScale.y);

            // For an upward direction (0,1), a BodyRadius of 0.5 and a FakeDepthWidth of 0.5, the
            // offset is (0, 0.25). The vertical reach is flattened to fake depth.
            var bodyRelativePointA = new Vector3(direction.x * BodyRadius, direction.y * BodyRadius * FakeDepthWidth);

            var bodyRelativePointB = new Vector3(
                direction.x * GrabbingObject.BodyRadius * placeableScale.x,
                direction.y * GrabbingObject.BodyRadius * GrabbingObject.FakeDepthWidth * placeableScale.y);

            // The y offset is cleared because the vertical centre offset was already applied to
            // the object's local position above.
            actorCenterOffset.y = 0;
            _grabContainerTransform.position = bodyTransform.TransformPoint(actorCenterOffset + bodyRelativePointA + bodyRelativePointB);

            // The container becomes a sibling of the grabber. Facing up puts it just before the
            // grabber, behind it, and facing down puts it just after. For example, grabber index 3
            // gives 2 when facing up and 4 when facing down.
            if (GrabbingObject.FollowSameHierarchyLocationByGrabber)
            {
                if (_grabContainerTransform.parent != transform.parent)
                {
                    _grabContainerTransform.SetParent(transform.parent);
                }
                
                var isDirectionToUp = Vector3.Dot(direction, Vector3.up) > float.Epsilon;
                var playerSiblingIndex = transform.GetSiblingIndex();
                _grabContainerTransform.SetSiblingIndex(
                    isDirectionToUp
                        ? Mathf.Max(0, playerSiblingIndex - 1)
                        : playerSiblingIndex + 1);
            }
        }

        /// <summary>
        /// Draws the centre mark and the hand-height line. It also draws the reach line toward the
        /// looking direction, which points left when not grabbing and is cyan while grabbing in
        /// play mode. Last come the flattened reach ellipse at hand height and the red safe-area
        /// rectangle.
        /// </summary>
        public virtual void OnDrawGizmosSelected()
        {
            var bodyTransform = transform;
            var actorCenterOffset = (Vector3) CenterOffset;

            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(
                bodyTransform.TransformPoint(actorCenterOffset + Vector3.left * 0.2f),
                bodyTransform.TransformPoint(actorCenterOffset + Vector3.right * 0.2f));

            var bodyHandsVector = Vector3.up * HandHeight;
            Gizmos.DrawLine(actorCenterOffset + bodyTransform.position, actorCenterOffset + bodyTransform.TransformPoint(bodyHandsVector));

            var grabDirection = Vector2.left;

            if (Application.isPlaying && IsGrabbing)
            {
                grabDirection = _lookingDirection.normalized;
                Gizmos.color = Color.cyan;
            }

            var relativePoint = new Vector3(grabDirection.x * BodyRadius, grabDirection.y * BodyRadius * FakeDepthWidth);
            Gizmos.DrawLine(
                bodyTransform.TransformPoint(actorCenterOffset + bodyHandsVector),
                bodyTransform.TransformPoint(actorCenterOffset + bodyHandsVector + relativePoint));

            Gizmos.color = Color.magenta;

            var circleSize = new Vector2(BodyRadius, BodyRadius * FakeDepthWidth);

            // A normal of 0 gives the top point (0, circleSize.y), and 1 comes back to it.
            // Stepping by 1/32 therefore closes the ellipse in 32 segments.
            Vector3 EvaluateCirclePoint(float normal)
            {
                return new Vector3(
                    Mathf.Sin(normal * 2 * Mathf.PI) * circleSize.x,
                    Mathf.Cos(normal * 2 * Mathf.PI) * circleSize.y);
            }

            var prevPoint = bodyHandsVector + EvaluateCirclePoint(0f);
            const int CircleGizmoDotsCount = 32;

            for (float i = 1; i <= CircleGizmoDotsCount; i++)
            {
                var nextPoint = bodyHandsVector + EvaluateCirclePoint(i / CircleGizmoDotsCount);
                Gizmos.DrawLine(
                    bodyTransform.TransformPoint(actorCenterOffset + prevPoint),
                    bodyTransform.TransformPoint(actorCenterOffset + nextPoint));
                prevPoint = nextPoint;
            }

            Gizmos.color = Color.red;
            // The corners use the preset's unscaled SafeAreaCenter and SafeAreaSize, which
            // TransformPoint then takes into world space.
            var safeAreaMin = SafeAreaCenter - (SafeAreaSize / 2);
            var safeAreaMax = SafeAreaCenter + (SafeAreaSize / 2);
            var safeAreaPoint1 = new Vector2(safeAreaMin.x, safeAreaMax.y);
            var safeAreaPoint2 = new Vector2(safeAreaMax.x, safeAreaMin.y);

            Gizmos.DrawLine(bodyTransform.TransformPoint(safeAreaPoint1), bodyTransform.TransformPoint(safeAreaMax));
            Gizmos.DrawLine(bodyTransform.TransformPoint(safeAreaMin), bodyTransform.TransformPoint(safeAreaPoint2));
            Gizmos.DrawLine(bodyTransform.TransformPoint(safeAreaPoint1), bodyTransform.TransformPoint(safeAreaMin));
            Gizmos.DrawLine(bodyTransform.TransformPoint(safeAreaMax), bodyTransform.TransformPoint(safeAreaPoint2));
        }
    }
}
