/*
 * Finds the fishing zone under a target point and asks it for a random fish, passing the currently
 * equipped bait. It tracks the bait slot through the equipment inventory's amount-changed event,
 * subscribing in Awake and unsubscribing in OnDestroy, and raises its own event when the bait
 * changes. Bait is removed only when ConsumeBait is called, not by a fishing attempt.
 */
using System;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Layered2DSystem;
using TalviNex.Terrain;
using UnityEngine;

namespace TalviNex
{
    [AddComponentMenu("")]
    public class Fisher : MonoBehaviour
    {
        [SerializeField] private Transform _targetPointTransform;
        [SerializeField] private TerrainScanner _terrainScanner;

        [SerializeField] private EquipmentInventory _equipmentInventory;

        private ItemInfo _baitItemInfo;

        /// <summary>
        /// A static buffer for overlap hits, shared by all instances. It has room for eight
        /// colliders, and only the first count entries of a query are read.
        /// </summary>
        private static readonly Collider2D[] _fishingZoneAreaCache = new Collider2D[8];

        public FishingZone CurrentFishingZone { get; private set; } = null;

        public event Action<ItemInfo> OnBaitChanged;

        /// <summary>
        /// True only while the bait slot's last report holds at least one item.
        /// </summary>
        public bool HasBait => _baitItemInfo.Amount > 0;

        // ------------------------------------------------------------------------
        // Unity Lifecycles
        // ------------------------------------------------------------------------
        [Button("낚시하기", EButtonEnableMode.Playmode)]
        private void TestFishing()
        {
            // A test in play mode; a successful attempt is recorded directly into the fishing
            // records.
            if (TryStartFishing(out var fish))
                FishingRecordDataHandler.RegisterFish(fish);
        }

        private void Awake()
        {
            if (_equipmentInventory)
            {
                _equipmentInventory.OnItemAmountChanged += EquipmentInventory_ItemAmountChanged;
                _baitItemInfo = InventoryUtility.GetBaitEquipmentInfo(null);
            }
        }

        private void OnDestroy()
        {
            if (_equipmentInventory)
            {
                _equipmentInventory.OnItemAmountChanged -= EquipmentInventory_ItemAmountChanged;
            }
        }

        // ------------------------------------------------------------------------
        // Methods
        // ------------------------------------------------------------------------

        private void EquipmentInventory_ItemAmountChanged(Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot sender, ItemInfo itemInfo)
        {
            // Amount changes in other slots are ignored.
            if (sender.Name != "Bait") return;

            _baitItemInfo = itemInfo;

            OnBaitChanged?.Invoke(itemInfo);
        }

        public void ConsumeBait()
        {
            if (!_equipmentInventory || _baitItemInfo.Amount == 0) return;
            // Removes one unit of the current bait item.
            _equipmentInventory.RemoveItem(new ItemInfo(_baitItemInfo, 1));
        }

        public bool TryStartFishing(out Fish fish)
        {
            fish = null;
            var fishingPoint = _targetPointTransform.position;

            var fishingZone = FindFishingZone(fishingPoint);
            // The zone is stored even when the attempt then fails, and it is null when no zone was
            // found.
            CurrentFishingZone = fishingZone;

            // 낚시 영역이 아니거나 지형 스캔에 실패할 경우 낚시 실패
            if (fishingZone == null || (fishingZone != null && !_terrainScanner.Scan(fishingPoint)))
            {
                Debug.Log($"[Fishing] 좌표 {fishingPoint}은 낚시 영역이 아닙니다.");
                return false;
            }

            // The zone returns null when it has no pool or the bait lacks a probability table, and
            // that is reported below as a failure.
            fish = fishingZone.GetRandomFish(_baitItemInfo);

            if (fish != null)
            {
                Debug.Log($"[Fishing] 대상 물고기 : {fish}");
                return true;
            }
            else
            {
                Debug.LogWarning($"[Fishing] 좌표 {fishingPoint}에서 낚시를 실패했습니다.");
                return false;
            }
        }

        private FishingZone FindFishingZone(Vector3 fishingPoint)
        {
            var filter = new ContactFilter2D()
            {
                useTriggers = true,
                useLayerMask = true,
                layerMask = 16
            };

            var count = Layered2DPhysics.OverlapPoint(fishingPoint.z, fishingPoint, filter, _fishingZoneAreaCache);

            // If no attraction spot is hit, the first plain zone among the hits is kept, in the
            // order the query returned them.
            FishingZone retZone = null;
            for (int i = 0; i < count; i++)
            {
                // An exact FishingAttractionSpot type is returned at once; subclasses of it do not
                // match this type check.
                if (_fishingZoneAreaCache[i].TryGetComponent<FishingZone>(out var zone))
                {
                    // 물고기 끌어들이기 스팟이면 무조건 우선
                    if (zone.GetType() == typeof(FishingAttractionSpot))
                        return zone;

                    // 만약 다른 스팟이면 일단 계속 진행
                    if (retZone == null)
                        retZone = zone;
                }
            }

            return retZone;
        }
    }
}
