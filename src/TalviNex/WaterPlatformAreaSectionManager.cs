/*
 * Keeps the number of platforms in a region at _currentRegionObjectStandardQuantity by spawning or
 * removing one platform per frame through its sections. The running total comes from the sections'
 * created and destroyed events, which are subscribed in OnEnable and dropped in OnDisable.
 * OnDisable also destroys all platforms and resets the total. Spawns go to the emptiest section
 * that can spawn, and removals go to the fullest section that can remove.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq;
using UnityEngine.EventSystems;

namespace TalviNex
{
    public class WaterPlatformAreaSectionManager : MonoBehaviour, IWaterPlatformSectionMessageTarget
    {
        [FormerlySerializedAs("_waterStepPrefab")]
        [SerializeField] private GameObject _waterPlatformAreaPrefab;
        [FormerlySerializedAs("_waterStepSections")]
        [SerializeField] private WaterPlatformAreaSection[] _waterPlatformAreaSections;
        /// <summary>
        /// Target platform count for the region; OnValidate keeps it between the sums of the
        /// sections' minimums and maximums.
        /// </summary>
        [SerializeField] private int _currentRegionObjectStandardQuantity;
        /// <summary>
        /// Running count, changed only by the section event handlers and reset to zero in
        /// OnDisable.
        /// </summary>
        [SerializeField] private int _currentRegionObjectQuantity;
        public GameObject WaterPlatformAreaPrefab => _waterPlatformAreaPrefab;
        
        [ContextMenu("SetWaterPlatformAreaSection")]
        void SetSelectablePoint()
        {
            _waterPlatformAreaSections = gameObject.GetComponentsInChildren<WaterPlatformAreaSection>();
        }
        
        private void IncreaseQuantity()
        {
            _currentRegionObjectQuantity += 1;
        }

        private void DecreaseQuantity()
        {
            _currentRegionObjectQuantity -= 1;
        }
        
        /// <summary>
        /// Clamps the target into range and logs an error. With section minimums 1 and 2 and
        /// maximums 3 and 4, a target of 9 becomes 7.
        /// </summary>
        private void OnValidate()
        {
            var maxQuantity = _waterPlatformAreaSections.Sum(waterPlatformAreaSection => waterPlatformAreaSection.MaxQuantity);
            var minQuantity = _waterPlatformAreaSections.Sum(waterPlatformAreaSection => waterPlatformAreaSection.MinQuantity);

            if (_currentRegionObjectStandardQuantity < minQuantity
                || maxQuantity < _currentRegionObjectStandardQuantity)
            {
                _currentRegionObjectStandardQuantity = Mathf.Clamp(_currentRegionObjectStandardQuantity, minQuantity, maxQuantity);
                Debug.LogError($"[{nameof(WaterPlatformAreaSectionManager)}] {_currentRegionObjectStandardQuantity} 는 {minQuantity} 이상 {maxQuantity} 이하 값이어야 합니다.");
            }
        }

        private void OnEnable()
        {
            foreach (var waterPlatformAreaSection in _waterPlatformAreaSections)
            {
                waterPlatformAreaSection.OnObjectCreated += IncreaseQuantity;
                waterPlatformAreaSection.OnObjectDestroyed += DecreaseQuantity;
            }
        }

        /// <summary>
        /// RemoveAllObjects fires no destroyed events, so the count is zeroed here directly.
        /// </summary>
        private void OnDisable()
        {
            foreach (var waterPlatformAreaSection in _waterPlatformAreaSections)
            {
                waterPlatformAreaSection.OnObjectCreated -= IncreaseQuantity;
                waterPlatformAreaSection.OnObjectDestroyed -= DecreaseQuantity;
                waterPlatformAreaSection.RemoveAllObjects();
            }

            _currentRegionObjectQuantity = 0;
        }
        
        /// <summary>
        /// Any stops at the first section that owned and removed the object, so at most one section
        /// list changes.
        /// </summary>
        public void RemoveObjectFromAllSectionList(GameObject gameObject)
        {
            _waterPlatformAreaSections.Any(waterPlatformAreaSectionController =>
                waterPlatformAreaSectionController.RemoveObjectFromObjectListBelongSection(gameObject));
        }
        
        /// <summary>
        /// At most one platform is spawned or removed per frame, and only when the spot and
        /// distance rules allow it; otherwise the attempt repeats next frame.
        /// </summary>
        private void Update()
        {
            if (_currentRegionObjectStandardQuantity > _currentRegionObjectQuantity)
            {
                TryCreateObject();
            }
                
            if (_currentRegionObjectStandardQuantity < _currentRegionObjectQuantity)
            {
                TryRemoveObject();
            }
        }
        
        private void TryCreateObject()
        {
            // OrderBy is stable, so sections with equal counts are tried in array order.
            var orderedWaterplatformAreaSectionsByQuantity = _waterPlatformAreaSections
                .OrderBy(x => x.ObjectsBelongCurrentSectionQuantity);
            
            // 현재 물체가 없거나 가장 적은 수의 구역부터 확인하면서 어느 구획이든지 생성할 수 있다면 생성
            // 이렇게 하는 이유는 플레이어가 위치를 벗어나 게임 매니저에게 관리되는 구획이 변경되었을 때 하나씩 추가해주기 위해서이다.
            foreach (var waterplatformAreaSection in orderedWaterplatformAreaSectionsByQuantity)
            {
                if (waterplatformAreaSection.TryCreateObject())
                {
                    return;
                }
            }
        }
        
        private void TryRemoveObject()
        {
            // Ascending order reversed: the fullest section is tried first, and ties come in
            // reverse array order.
            var reversedWaterPlatformAreaSectionsByQuantity = _waterPlatformAreaSections
                .OrderBy(x => x.ObjectsBelongCurrentSectionQuantity)
                .Reverse();
            
            foreach (var waterplatformAreaSection in reversedWaterPlatformAreaSectionsByQuantity)
            {
                if (waterplatformAreaSection.TryRemoveObject())
                {
                    return;
                }
            }
        }
        
        /// <summary>
        /// Destroys a specific platform through whichever section owns it; sections that do not own
        /// it return false and change nothing. The destroyed event lowers the count, so Update may
        /// spawn a replacement.
        /// </summary>
        public void DeleteWaterPlatformInSection(GameObject removeObject)
        {
            var reversedWaterPlatformAreaSectionsByQuantity = _waterPlatformAreaSections
                .OrderBy(x => x.ObjectsBelongCurrentSectionQuantity)
                .Reverse();
            
            foreach (var waterplatformAreaSection in reversedWaterPlatformAreaSectionsByQuantity)
            {
                if (waterplatformAreaSection.TryRemoveObject(removeObject))
                {
                    return;
                }
            }
        }
    }
}
