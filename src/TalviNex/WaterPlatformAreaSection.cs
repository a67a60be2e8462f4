/*
 * Manages the platforms that belong to one section of a region. A platform belongs here when it is
 * spawned here, or when it enters this section's trigger, at which point it is taken off any other
 * section's list. New platforms are spawned only at spots farther than _distanceWithPlayer from
 * the player, and only platforms that far away are despawned. OnObjectCreated and
 * OnObjectDestroyed let the manager keep its region count; a platform moving between sections
 * fires neither event by itself.
 */
using UnityEngine;
using UnityEngine.Serialization;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;

namespace TalviNex
{
    public class WaterPlatformAreaSection : MonoBehaviour
    {        
        [FormerlySerializedAs("_waterStepSectionManager")]
        [SerializeField] private WaterPlatformAreaSectionManager WaterPlatformAreaSectionManager;
        /// <summary>
        /// Spots and platforms must be farther than this from the player to be used for spawning or
        /// picked for removal.
        /// </summary>
        [FormerlySerializedAs("_distance")]
        [SerializeField, InfoBox("오브젝트의 생성, 삭제의 조건이 되는 플레이어와의 거리입니다.")] 
        private float _distanceWithPlayer;
        /// <summary>
        /// Counts this section tries to stay within. Dropping below the minimum starts a spawn
        /// retry, and going above the maximum starts a removal retry.
        /// </summary>
        [SerializeField] private int _minQuantity;
        [SerializeField] private int _maxQuantity;
        [SerializeField] private SelectableSpot[] _selectablePoints;

        public int MinQuantity => _minQuantity;
        public int MaxQuantity => _maxQuantity;
        
        public System.Action OnObjectCreated;
        public System.Action OnObjectDestroyed;

        /// <summary>
        /// Platforms this section currently owns. Entries destroyed elsewhere remain until
        /// FindRemovableObject reaches them.
        /// </summary>
        private List<GameObject> _objectsBelongCurrentSection = new List<GameObject>();
        public int ObjectsBelongCurrentSectionQuantity => _objectsBelongCurrentSection.Count;

        [ContextMenu("SetSelectableSpot")]
        void SetSelectablePoint()
        {
            _selectablePoints = gameObject.GetComponentsInChildren<SelectableSpot>();
        }

        private GameObject _player;
        /// <summary>
        /// Stores the player once on enable; the distance checks read its position later.
        /// </summary>
        private void OnEnable()
        {
            _player = PlayerCharacterFinder.GameObject;
            if (_player == null)
            {
                Debug.LogError("[WaterPlatformAreaSection] Player를 찾을 수 없습니다.", this);
            }
        }
        
        /// <summary>
        /// Destroys and forgets every owned platform without firing OnObjectDestroyed, so the
        /// manager resets its own count after calling this.
        /// </summary>
        public void RemoveAllObjects()
        {
            foreach (var waterStepObject in _objectsBelongCurrentSection)
            {
                Destroy(waterStepObject);
            }
            _objectsBelongCurrentSection.Clear();
        }
        
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!other.TryGetComponentInParent<InteractableWaterPlatformArea>(out var door))
            {
                return;
            }

            // Only clones of the manager's prefab are tracked. Unity names instantiated copies
            // after the prefab with "(Clone)" appended, so a renamed instance is ignored.
            if (door.gameObject.name != WaterPlatformAreaSectionManager.WaterPlatformAreaPrefab.name + "(Clone)")
            {
                return;
            }
            
            if (_objectsBelongCurrentSection.Contains(door.gameObject))
            {
                return;
            }

            // Takes the platform off the list of the section it came from, which may start a spawn
            // there if that section drops below its minimum.
            WaterPlatformAreaSectionManager.RemoveObjectFromAllSectionList(door.gameObject);
            _objectsBelongCurrentSection.Add(door.gameObject);

            // Above the maximum, a coroutine retries every frame until some owned platform is far
            // enough from the player to remove.
            if (ObjectsBelongCurrentSectionQuantity > _maxQuantity)
            {
                StartCoroutine(RemoveObject());
            }
        }

        /// <summary>
        /// Called through the manager for each section until one owns the object. Removing it here
        /// without destroying it lowers this section's count but fires no event.
        /// </summary>
        public bool RemoveObjectFromObjectListBelongSection(GameObject gameObject)
        {
            if (_objectsBelongCurrentSection.Contains(gameObject))
            {
                _objectsBelongCurrentSection.Remove(gameObject);

                if (ObjectsBelongCurrentSectionQuantity < _minQuantity)
                {
                    StartCoroutine(CreateObject());
                }
                
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Retries every frame until a spawn succeeds, which needs the section below its maximum
        /// and a spot outside the player's range.
        /// </summary>
        private IEnumerator CreateObject()
        {
            while(true)
            {
                if (TryCreateObject())
                {
                    yield break;
                }
                
                yield return null;
            }
        }
        
        public bool TryCreateObject()
        {
            if (CheckCreateCondition(out var creatablePositions))
            {
                // Instantiates the prefab as a child of this section at the chosen spot, then
                // counts it here and reports it to the manager.
                var selectablePoint = creatablePositions.RandomElement();
                var waterStepObject = Instantiate(WaterPlatformAreaSectionManager.WaterPlatformAreaPrefab, selectablePoint.GetSpotPosition(), Quaternion.identity, transform);
                _objectsBelongCurrentSection.Add(waterStepObject);
                OnObjectCreated?.Invoke();

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Collects every spot farther than _distanceWithPlayer from the player. Fails at or above
        /// the maximum, or when no spot qualifies, which includes having no spots set.
        /// </summary>
        private bool CheckCreateCondition(out List<SelectableSpot> creatablePositions)
        {
            creatablePositions = new List<SelectableSpot>();
            if (ObjectsBelongCurrentSectionQuantity >= _maxQuantity)
            {
                return false;
            }

            var playerPosition = _player.transform.position;
            
            foreach (var selectablePoint in _selectablePoints)
            {
                if (Vector3.Distance(selectablePoint.transform.position, playerPosition) > _distanceWithPlayer)
                {
                    creatablePositions.Add(selectablePoint);
                }
            }
            
            return creatablePositions.Count > 0;
        }
        
        private IEnumerator RemoveObject()
        {
            while(true)
            {
                if (TryRemoveObject())
                {
                    yield break;
                }
                
                yield return null;
            }
        }
        
        /// <summary>
        /// With an object given, removes it only if this section owns it; without one, removes the
        /// first owned platform that is far from the player. On success the platform is destroyed
        /// and OnObjectDestroyed fires.
        /// </summary>
        public bool TryRemoveObject(GameObject removeObject = null)
        {
            if (removeObject != null)
            {
                if (!_objectsBelongCurrentSection.Contains(removeObject))
                {
                    return false;
                }
            }
            else
            {
                removeObject = FindRemovableObject();
            }
            
            if (removeObject)
            {
                _objectsBelongCurrentSection.Remove(removeObject);
                Destroy(removeObject);
                OnObjectDestroyed?.Invoke();

                return true;
            }
            
            return false;
        }

        private GameObject FindRemovableObject()
        {
            var playerPosition = _player.transform.position;
            
            foreach (var waterStepObject in _objectsBelongCurrentSection)
            {
                // An entry that is already destroyed is dropped and null is returned at once, so
                // enumeration stops right after the list changes. The caller then reports failure,
                // and the removal coroutine retries next frame.
                if (waterStepObject == null)
                {
                    _objectsBelongCurrentSection.Remove(waterStepObject);
                    return null;
                }
                
                if (Vector3.Distance(waterStepObject.transform.position, playerPosition) > _distanceWithPlayer)
                {
                    return waterStepObject;
                }
            }
            
            return null;
        }
    }
}
