/*
 * Spawns item objects in the world through an attached drop animation. Every Drop overload ends in
 * the single-item DropInternal, which hands the icon and this component to the animation. The
 * animation's finish callback snaps the landing point to a 16-pixels-per-unit grid, optionally
 * takes this object's z, creates the item object and fires the completion event. Awake collects
 * this object's own colliders so the safe-spot search ignores them.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using TalviNex.PixelGrid;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class ItemDropper : MonoBehaviour
    {
        [SerializeField, Label("떨어트릴 아이템")] private ItemDefinition _dropItemDefinition;
        [SerializeField, Label("아이템 수량")] private int _itemAmount = 1;
        [field: SerializeField, FormerlySerializedAs("_useSelfZPosition"), Tooltip("드롭된 아이템의 z 값을 ItemDropper의 z값으로 설정할 것인지 여부.")] public bool UseSelfZPosition { get; private set; } = true;
        [SerializeField, Required("애니메이션을 처리하는 컴포넌트가 필요합니다."), Label("아이템 드롭 애니메이션")] private ItemDropAnimation dropAnimation;
        /// <summary>
        /// Defaults to layer 9 only; a mask of Nothing makes the animation skip its landing-spot
        /// search.
        /// </summary>
        [field: SerializeField, Label("드롭 불가 레이어")] public LayerMask InvalidLocationLayers { get; private set; } = 1 << 9;
        public ItemDefinition DropItemDefinition { get => _dropItemDefinition; }
        [SerializeField, Label("아이템 프리펩")] private DropItem _dropItemPrefab;
        /// <summary>
        /// Colliders of this dropper's own body, which the landing-spot search may overlap; filled
        /// in Awake and empty when no collider is found on this object or its parents.
        /// </summary>
        public Collider2D[] IgnorableInvalidLocationColliders { get; private set; }
        [Button("무시할 수 있는 드롭 불가 영역 다시 불러오기", EButtonEnableMode.Playmode)]
        protected void ReloadIgnorableInvalidLocationColliders()
        {
            var ignorables = new List<Collider2D>();
            // The first Collider2D on this object or a parent decides the set: all colliders on
            // its attached Rigidbody2D, or just that collider when it has no body.
            var selfCollider = GetComponentInParent<Collider2D>();
            if (selfCollider)
            {
                var body = selfCollider.attachedRigidbody;
                if (body)
                {
                    body.GetAttachedColliders(ignorables);
                }
                else
                {
                    ignorables.Add(selfCollider);
                }
            }

            IgnorableInvalidLocationColliders = ignorables.ToArray();
        }

        [SerializeField] private UnityEvent _onDropComplete = new UnityEvent();
        private static readonly PixelGridSnapper _pixelGridSnapper = new PixelGridSnapper();
        /// <summary>
        /// Interaction entry point: the animation receives the position of the interactor's parent
        /// object; label is not used.
        /// </summary>
        public void Drop(GameObject interactor, string label) => DropInternal(_dropItemDefinition, interactor ? interactor.transform.parent.gameObject : null);
        private void DropInternal(ItemDefinition itemDefinition, GameObject interactor = null)
        {
            // Without a drop animation component nothing is dropped.
            if (dropAnimation)
            {
                var icon = InventoryPredefinedRule.Default.GetItemIcon(itemDefinition);
                if (interactor != null)
                {
                    dropAnimation.InteractorPosition = interactor.transform.position;
                }
                dropAnimation.Animate(this, icon, (finalPosition) =>
                {
                    // The snapper is static and shared, so its settings are written before every
                    // use.
                    _pixelGridSnapper.PixelsPerUnit = 16;
                    _pixelGridSnapper.GridSize = 1;
                        
                    finalPosition.x = _pixelGridSnapper.SnapToGrid(finalPosition.x);
                    finalPosition.y = _pixelGridSnapper.SnapToGrid(finalPosition.y);

                    if (UseSelfZPosition)
                    {
                        finalPosition.z = transform.position.z;
                    }

                    // Created at the dropper's position and only then moved to the landing point;
                    // each object holds _itemAmount items.
                    var dropItem = ItemObjectFactory.CreateItemObject(itemDefinition, _itemAmount, transform.position, Vector3.zero, null, _dropItemPrefab, null);
                    dropItem.transform.position = finalPosition;
                    _onDropComplete.Invoke();
                });
            }
        }
        public void Drop() => DropInternal(_dropItemDefinition);
        public void Drop(int count) => DropInternal(_dropItemDefinition, count);
        public void Drop(int count, GameObject interactor = null) => DropInternal(_dropItemDefinition, count, interactor);
        public void Drop(ItemDefinition itemDefinition, GameObject interactor = null) => DropInternal(itemDefinition, interactor);
        public void Drop(string itemName, GameObject interactor = null)
        {
            var itemDefinition = InventorySystemManager.GetItemDefinition(itemName);
            DropInternal(itemDefinition, interactor);
        }

        public void Drop(ItemDefinition itemDefinition, int count, GameObject interactor = null)
        {
            DropInternal(itemDefinition, count, interactor);
        }
        private void DropInternal(ItemDefinition itemDefinition, int count, GameObject interactor = null)
        {
            // Each iteration starts its own animation and item object; for example, count 3 with
            // _itemAmount 2 makes three objects of two items each.
            for (int i = 0; i < count; i++)
            {
                DropInternal(itemDefinition, interactor);
            }
        }
        protected virtual void Awake()
        {
            ReloadIgnorableInvalidLocationColliders();
        }
    }
}
