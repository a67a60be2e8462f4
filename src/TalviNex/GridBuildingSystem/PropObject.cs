/*
 * Sits on a prop prefab and, when the prop is put on the grid, sizes its colliders, animator and
 * graphics offset from its PropTileData. It also raises place, displace and destroy events. A prop
 * can host a child prop under ChildTransform: AddChild instantiates it, hands over the instance id
 * and calls OnPlaceAsChild, which hides the parent's interactable. RemoveChild reverses this and
 * destroys the child objects. Inspector option flags decide in OnValidate which helper components
 * are enabled, and save and load messages go to IPropSaveEventHandler children collected in Awake.
 */
using System;
using NaughtyAttributes;
using TalviNex.GridBuildingSystem.Utility;
using TalviNex.Interaction;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.GridBuildingSystem
{
    public class PropObject : MonoBehaviour
    {
        /// <summary>
        /// Forwards subscriptions to the serialized _placeEvent, which OnPlace and OnPlaceAsChild
        /// invoke.
        /// </summary>
        public event UnityAction PlaceEvent
        {
            add => _placeEvent.AddListener(value);
            remove => _placeEvent.RemoveListener(value);
        }
        /// <summary>
        /// Hashed once so that SetFloat in OnPlace skips a string lookup.
        /// </summary>
        private static readonly int _directionProperty = Animator.StringToHash("Direction");
        [field: SerializeField, FormerlySerializedAs("_graphicsTransform")]
        [field: Foldout("References")]
        public Transform GraphicsTransform { get; private set; }
        [field: SerializeField, FormerlySerializedAs("_childTransform")]
        [field: Foldout("References")]
        public Transform ChildTransform { get; private set; }
        [field: SerializeField, FormerlySerializedAs("_spriteRenderer")]
        [field: Foldout("References")]
        public SpriteRenderer MainSpriteRenderer { get; private set; }
        [field: SerializeField, Foldout("References")]
        public Interactable Interactable { get; private set; }
        [field: SerializeField, Foldout("References")]
        public BoxCollider2D Collider { get; private set; }
        [field: SerializeField, Foldout("References")]
        public Animator Animator { get; private set; }
        [field: SerializeField, Foldout("References")]
        public FunctionalPropStateHandler PropStateHandler { get; private set; }
        /// <summary>
        /// The inline button calls SetPropCorrectPosition to realign the graphics from this data.
        /// </summary>
        [SerializeField, InlineButton("위치 조정", "SetPropCorrectPosition", 64)]
        private PropTileData _propTileData;
        [SerializeField, Label("애니메이터 사용"), BoxGroup("옵션")]
        private bool _useAnimator;
        [SerializeField, ShowIf("_useAnimator"), Label("    프롭 상태에 동기화"), BoxGroup("옵션")]
        [Tooltip("애니메이션 상태가 꾸미기 가구의 상태에 따라 자동으로 전환됩니다.")]
        private bool _useAnimatorStateAutoControl;
        [SerializeField, Label("프롭 상태 사용"), BoxGroup("옵션")]
        private bool _usePropState;
        [SerializeField, Label("상호작용 사용"), BoxGroup("옵션")]
        private bool _useInteraction;
        [SerializeField, ShowIf(EConditionOperator.And, "_useInteraction", "_usePropState"), Label("    상호작용 시 프롭 상태 자동 전환"), BoxGroup("옵션")]
        private bool _useInteractionAutoStateChange;
        [SerializeField, Foldout("References")]
        private PropAnimatorAutoTransition _animatorAutoTransition;
        [SerializeField, Foldout("References")]
        private PropInteractableHelper _propInteractableHelper;
        [SerializeField, Foldout("Events")]
        private UnityEvent _placeEvent;
        [SerializeField, Foldout("Events")]
        private UnityEvent _displaceEvent;
        [SerializeField, Foldout("Events")]
        private UnityEvent _destroyEvent;
        /// <summary>
        /// First IStorable found among the children in Awake; null when there is none.
        /// </summary>
        private IStorable _storable;
        /// <summary>
        /// A prop with no IStorable child counts as storable.
        /// </summary>
        public bool IsStorable => _storable?.IsStorable ?? true;
        public string PropId { get; internal set; }
        public string InstanceID { get; internal set; }
        /// <summary>
        /// Local-space box derived from the sprite's pivot and size, the tile Size and the pixel
        /// Offset divided by 16. Example: take a 32x32 px sprite at 16 pixels per unit with a
        /// centre pivot, zero Offset and Size (2,2). sizeHalf is (1,1) and spriteSize*pivot is
        /// (1,1), so the centre is (0.5,0.5) - (1,1) = (-0.5,-0.5) and the size is (1,1).
        /// </summary>
        public Bounds Bounds
        {
            get
            {
                var sprite = MainSpriteRenderer.sprite;
                var pivot = sprite.pivot / sprite.rect.size;
                var spriteSize = sprite.rect.size / sprite.pixelsPerUnit;
                var sizeHalf = _propTileData.Size.ToVector2() * 0.5f;
                return new Bounds(
                    sizeHalf * 0.5f - (spriteSize * pivot + _propTileData.Offset / 16f),
                    sizeHalf);
            }
        }
        /// <summary>
        /// Reads default and ignores writes when prop state is switched off, so PropStateHandler is
        /// not touched then.
        /// </summary>
        public FunctionalPropState FunctionalPropState
        {
            get => _usePropState ? PropStateHandler.State : default;
            set { if (_usePropState) PropStateHandler.SetState(value); }
        }
        /// <summary>
        /// Sizes the interactable and the ground collider from Bounds, sets the animator's
        /// Direction from the tile rotation, then invokes the place event.
        /// </summary>
        public void OnPlace(GridSpace gridSpace, Vector2Int position, PropData propData)
        {
            //Interactable
            var bounds = Bounds;
            if (Interactable)
            {
                var box = (BoxCollider2D)Interactable.Collider;
                if (propData.Region == GridRegion.Wall)
                {
                    // Counts how many cells from position downward are wall, up to WALL_HEIGHT.
                    var index = 0;
                    
                    for (; index < PropObject.WALL_HEIGHT; index++)
                    {
                        var wallPosition = new Vector3Int(position.x, position.y - index, 0);
                        if (gridSpace.RegionMap[wallPosition] != GridRegion.Wall)
                        {
                            break;
                        }
                    }
                    // A wall prop gets a box half a unit tall, placed below the counted run of
                    // wall cells. Example: three wall cells followed by a non-wall cell give index
                    // 3, so the offset is (0, -2).
                    box.size = new Vector2(bounds.size.x, 0.5f);
                    box.offset = new Vector2(0f, -(index + 1) * 0.5f);
                }
                else
                {
                    box.size = bounds.size;
                    box.offset = bounds.center;
                }
            }
            //Animator
            if (_useAnimator)
            {
                Animator.SetFloat(_directionProperty, (float)PropRotations.GetIndex(_propTileData.Direction));
            }
            //Collider
            if (propData.Region == GridRegion.Ground)
            {
                Collider.enabled = true;
                Collider.size = bounds.size;
                Collider.offset = bounds.center;
            }
            else
            {
                Collider.enabled = false;
            }
            //Event
            _placeEvent.Invoke();
        }
        /// <summary>
        /// Puts the child's interactable over the parent's footprint, measured from ChildTransform,
        /// and disables the child's own collider object. It also hides the parent's interactable
        /// when the parent uses interaction, so the child takes over interaction.
        /// </summary>
        public void OnPlaceAsChild(PropObject parent)
        {
            //Transform
            GraphicsTransform.localPosition = Vector2.zero;
            //Interactable
            if (Interactable)
            {
                var box = (BoxCollider2D)Interactable.Collider;
                box.size = parent.Bounds.size;
                box.offset = parent.Bounds.center - parent.ChildTransform.localPosition;
            }
            //Collider
            Collider.gameObject.SetActive(false);
            //Parent Object
            if (parent._useInteraction)
                parent.Interactable.gameObject.SetActive(false);
            //Event
            _placeEvent.Invoke();
        }
        public void OnDisplace()
        {
            _displaceEvent.Invoke();
        }
        /// <summary>
        /// Undoes the hiding of the parent's interactable from OnPlaceAsChild before raising the
        /// displace event.
        /// </summary>
        public void OnDisplaceAsChild(PropObject parent)
        {
            if (parent._useInteraction)
                parent.Interactable.gameObject.SetActive(true);
            _displaceEvent.Invoke();
        }
        /// <summary>
        /// Instantiates the child prop's prefab for the given rotation under ChildTransform. A null
        /// or empty instanceID gets a new GUID; a given one is kept, so a restored child keeps its
        /// identity.
        /// </summary>
        public PropObject AddChild(Vector2Int position, string childPropID, PropRotation rotation, string instanceID)
        {
            PropDatabase.TryGet<PropData>(childPropID, out var childData);
            var gameObject = Instantiate(childData.GetTileData(rotation).PropPrefab, ChildTransform);
            var propObject = gameObject.GetComponent<PropObject>();
            var isValid = !string.IsNullOrEmpty(instanceID);
            propObject.InstanceID = isValid ? instanceID : Guid.NewGuid().ToString();
            propObject.PropId = childPropID;
            propObject.OnPlaceAsChild(this);
            return propObject;
        }
        /// <summary>
        /// Notifies the first PropObject under ChildTransform, then destroys every child object,
        /// walking the child indices backwards.
        /// </summary>
        public void RemoveChild()
        {
            var childPropObject = ChildTransform.GetComponentInChildren<PropObject>();
            if (childPropObject)
            {
                childPropObject.OnDisplaceAsChild(this);
            }
            for (int i = ChildTransform.childCount - 1; i >= 0; i--)
            {
                Destroy(ChildTransform.GetChild(i).gameObject);
            }
        }
        public void SetPropTileData(PropTileData tileData)
        {
            MainSpriteRenderer.sprite = tileData.Sprite;
            _propTileData = tileData;
            SetPropCorrectPosition();
        }
        public void SetPropCorrectPosition()
        {
            SetPropCorrectPosition(MainSpriteRenderer.sprite, _propTileData);
        }
        /// <summary>
        /// Does nothing when either sprite or tile data is missing. Example: a 32x32 px sprite at
        /// 16 pixels per unit with a centre pivot and zero Offset puts the graphics at (1,1) -
        /// (0.25,0.25) = (0.75,0.75).
        /// </summary>
        public void SetPropCorrectPosition(Sprite sprite, PropTileData tileData)
        {
            if (sprite && tileData)
            {
                var pivot = sprite.pivot / sprite.rect.size;
                var spriteSize = sprite.rect.size / sprite.pixelsPerUnit;
                GraphicsTransform.localPosition = spriteSize * pivot - Vector2.one * 0.25f + tileData.Offset / 16f;
            }
        }
        /// <summary>
        /// Handlers are collected in Awake, so before Awake this returns without calling any;
        /// SendLoadMessage behaves the same way.
        /// </summary>
        public void SendSaveMessage()
        {
            if (_saveEventHandlers == null || _saveEventHandlers.Length == 0) return;
            foreach (var item in _saveEventHandlers)
            {
                item.OnSave();
            }
        }
        public void SendLoadMessage()
        {
            if (_saveEventHandlers == null || _saveEventHandlers.Length == 0) return;
            foreach (var item in _saveEventHandlers)
            {
                item.OnLoad();
            }
        }
        #region MonoBehaviour
        /// <summary>
        /// Caches these children once, so components added to the children later are not picked up.
        /// </summary>
        private void Awake()
        {
            _storable = GetComponentInChildren<IStorable>();
            //Save
            _saveEventHandlers = GetComponentsInChildren<IPropSaveEventHandler>();
        }
        private void OnDestroy()
        {
            _destroyEvent.Invoke();
        }
        /// <summary>
        /// Applies the option flags in the editor by enabling or disabling each optional component
        /// and hiding disabled ones from the inspector. The interactable helper needs prop state,
        /// interaction and automatic state change all set.
        /// </summary>
        private void OnValidate()
        {
            //Interactable
            if (Interactable)
            {
                Interactable.gameObject.SetActive(_useInteraction);
            }
            //PropState
            EnableOrHide(PropStateHandler, _usePropState);
            EnableOrHide(Animator, _useAnimator);
            EnableOrHide(_animatorAutoTransition, _useAnimator && _useAnimatorStateAutoControl);
            EnableOrHide(_propInteractableHelper, _usePropState && _useInteraction && _useInteractionAutoStateChange);
            
            void EnableOrHide(Behaviour behaviour, bool enabled)
            {
                if (behaviour)
                {
                    behaviour.enabled = enabled;
                    behaviour.hideFlags = enabled ? HideFlags.None : HideFlags.HideInInspector;
                }
            }
        }
        
        /// <summary>
        /// Maximum number of wall cells OnPlace scans downward from the prop's position.
        /// </summary>
        private const int WALL_HEIGHT = 8;
        /// <summary>
        /// In edit mode only, draws a translucent green box of Bounds.size to preview the
        /// footprint, then restores the previous Gizmos colour.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (Application.isPlaying) return;
            //Bounds
            if (_propTileData)
            {
                var previousColor = Gizmos.color;
                Gizmos.color = new Color(0, 1, 0, 0.25f);
                Gizmos.DrawCube(
                    _propTileData.Size.ToVector2() * 0.5f * 0.5f - Vector2.one * 0.25f + (Vector2)transform.position,
                    Bounds.size);
                Gizmos.color = previousColor;
            }
        }
        #endregion MonoBehaviour
        //Message
        private IPropSaveEventHandler[] _saveEventHandlers;
    }
}
