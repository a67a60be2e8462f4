/*
 * Caps how many objects one spawner keeps alive and creates them from either an inventory
 * ItemDefinition or a prefab. Spawn refuses once the count reaches the maximum. Otherwise it
 * creates the object, makes sure the object carries a SpawnedObject, subscribes Decrease to that
 * object's disappearance, and increments the count. Decrease lowers the count again when the
 * object goes away, so the count stays correct only while each spawned object's SpawnedObject
 * fires its event.
 */
using System;
using System.Collections;
using NaughtyAttributes;
using NodeCanvas.Framework;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace TalviNex.Spawners
{
    public class Spawner : MonoBehaviour
    {
        [SerializeField, InfoBox("현 스포너가 최대로 스폰할 수 있는 개수를 지정합니다.")] private int _maxNumber = 3;
        /// <summary>
        /// The live count, changed only by Spawn and Decrease and shown read-only in the inspector.
        /// </summary>
        [SerializeField, Utility.Attribute.ReadOnly] private int _numberOfSpawnedObjects;


        [InfoBox("게임 오브젝트가 성공적으로 생성 되었을 때 발생하는 이벤트입니다.")]
        public GameObjectUnityEvent OnSpawned = new();
        

        [InfoBox("이 스포너를 통해 생성된 게임 오브젝트가 제거(Destroy) 될 때 호출되는 이벤트입니다.")]
        public GameObjectUnityEvent OnDecreased = new();        

        [FormerlySerializedAs("OnSpawnCancled")]
        [InfoBox("최대 개수 초과 등으로 인해 스폰이 실패할 때 호출되는 이벤트입니다.")]
        public UnityEvent OnSpawnCanceled = new UnityEvent();


#pragma warning disable CS0649

        [FormerlySerializedAs("_gameObjectToSpawn")]
        [InfoBox("스폰 될 원형을 입력합니다. " +
            "프리팹 혹은 ItemDefinition을 넣을 수 있습니다. " +
            "스폰 된 오브젝트는 게임 오브젝트 형태로 반환됩니다.")]        
        [SerializeField] private Object _objectToSpawn;

#pragma warning restore CS0649

        public int NumberOfSpawnedObjects => _numberOfSpawnedObjects;
        /// <summary>
        /// Lowering MaxNumber below the live count destroys nothing; it only blocks Spawn until
        /// enough objects disappear.
        /// </summary>
        public int MaxNumber { get { return _maxNumber; } set { _maxNumber = value; } }
        /// <summary>
        /// Spawn treats only an exact ItemDefinition type as an item; any other value, including a
        /// subclass, goes through the cast to GameObject.
        /// </summary>
        public Object ObjectToSpawn { get { return _objectToSpawn; } set { _objectToSpawn = value; } }

        public bool Spawn(Vector3 spawnPosition, out GameObject spawnedObject)
        {
            // With MaxNumber 3 and three objects alive, a fourth call lands here, and a MaxNumber
            // of 0 or below rejects every call.
            if (NumberOfSpawnedObjects >= MaxNumber)
            {
                spawnedObject = null;
                OnSpawnCanceled.Invoke();
                return false;
            }

            // 오브젝트 생성
            if (ObjectToSpawn.GetType() == typeof(ItemDefinition))
            {
                // 아이템 데피니션은 전용 팩토리 형태로 생성해준다.
                DropItem dropItem = ItemObjectFactory.CreateItemObject(_objectToSpawn as ItemDefinition, 1, spawnPosition, Vector3.zero);

                // 생성된 아이템에서 게임 오브젝트를 받아온다.
                spawnedObject = dropItem.gameObject;
            }
            else
            {
                // 나머지 사항들은 프리팹 취급
                spawnedObject = Spawn(_objectToSpawn as GameObject, spawnPosition, transform, true);
            }
            
            // 스폰 된 오브젝트는, 인벤토리에서 '감소'될 오브젝트다.
            // 기술적으로만 본다면, 적과 전사는 다른 목표를 갖기 때문에,
            // 스포너가 과하게 스폰 오브젝트가 어떤 것이라는 제한을 해서는 안된다.

            // 우리는 스폰 된 오브젝트에 SpawnedObject라는 컨테이너를 달아주고,
            // 스폰 오브젝트의 파괴(사멸)을 인벤토리에 넘겨준다.
            if (!spawnedObject.TryGetComponent<SpawnedObject>(out var spawnedObjectContainer))
            {
                // An existing SpawnedObject is reused rather than a second one being added.
                spawnedObjectContainer = spawnedObject.AddComponent<SpawnedObject>();
            }

            // 생성과 동시에 -1 되는 것을 피하기 위해, 만약 false 라면 true로 만든 뒤 스폰해서 스스로 파괴되는 현상을 막는다.
            if (!spawnedObject.activeSelf && spawnedObject.TryGetComponent(out GraphOwner graphOwner))
            {
                // Setting first activation before SetActive makes the graph start as the object is
                // enabled.
                graphOwner.firstActivation = GraphOwner.FirstActivation.OnEnable;
                graphOwner.gameObject.SetActive(true);
            }

            // Decrease is bound once per spawned object, and its SpawnedObject fires at most once,
            // so each spawn is subtracted at most once.
            spawnedObjectContainer.OnDisappear += Decrease;
            
            // The count rises only after every step above succeeds, so an exception earlier leaves
            // it unchanged.
            _numberOfSpawnedObjects++;
            OnSpawned.Invoke(spawnedObject);

            return true;
        }

        private IEnumerator InitializeGraphAsync(GraphOwner graphOwner)
        {
            string spawnerName = this.name, name = graphOwner.name;

            if (graphOwner.initialized)
            {
                Debug.Log($"[스포너] '{spawnerName}/{name}' 그래프 초기화 건너뜀", graphOwner.gameObject);
                yield break;
            }
            Debug.Log($"[스포너] '{spawnerName}/{name}' 그래프 초기화 중...", graphOwner.gameObject);
            
            graphOwner.firstActivation = GraphOwner.FirstActivation.Async;
            graphOwner.Initialize();
            yield return new WaitUntil(() => !this || !graphOwner || graphOwner.initialized);
            
            if (!graphOwner)
            {
                Debug.LogWarning($"[스포너] '{spawnerName}/{name}' 그래프를 초기화 하는 도중에 소유자가 파괴되었습니다.", this);
                yield break;
            }

            Debug.Log($"[스포너] '{spawnerName}/{name}' 그래프 초기화 완료", graphOwner.gameObject);
            graphOwner.gameObject.SetActive(true);
            graphOwner.StartBehaviour();
        }

        /// <summary>
        /// The count is floored at zero: a call with the count already at 0 only logs, and
        /// OnDecreased does not fire for it.
        /// </summary>
        private void Decrease(SpawnedObject spawnedObject)
        {
            if (NumberOfSpawnedObjects > 0)
            {
                _numberOfSpawnedObjects--;
                OnDecreased.Invoke(spawnedObject.gameObject);
            }
            else
            {
                Debug.Log($"[스포너] 이미 {ObjectToSpawn}이 모두 제거되었습니다. 감소 명령을 무시합니다.");
            }
        }

        /// <summary>
        /// Delegates to EffectManager.PlayEffect with zero rotation, passing spawnToWorldPosition
        /// inverted as the final argument, so the default true passes false.
        /// </summary>
        public static GameObject Spawn(GameObject gameObjectToSpawn, Vector3 spawnPosition, Transform parent = null, bool spawnToWorldPosition = true)
        {
            return EffectManager.PlayEffect(gameObjectToSpawn, parent, spawnPosition, Vector3.zero, !spawnToWorldPosition);
        }
    }
}
