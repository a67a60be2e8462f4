/*
 * Repeatedly collects GameObjects on the target layers around this transform and hands them to
 * listeners as one list. StartSearching runs a coroutine that calls FindTargets every
 * _searchingRate seconds and then fires OnSearchComplete with the same reused list. StopSearching
 * ends that coroutine, empties the list and fires the event once more. A target counts if it lies
 * within Radius inside the Angle-degree cone around transform.right, or within SurroundRadius in
 * any direction. In both cases no obstacle-layer collider may lie on the straight line to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalviNex.Layered2DSystem;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class TargetSearcherWithFieldOfView : MonoBehaviour
    {
        /// <summary>
        /// Radius is the reach of the cone check, Angle its full width in degrees, and
        /// SurroundRadius the reach of the check in all directions.
        /// </summary>
        [Header("검사 속성")]
        public float Radius = 1.0f;
        [Range(0, 360)]
        public float Angle;
        public float SurroundRadius = 1.0f;
        
        [Header("검사 설정")]
        [SerializeField] private float _searchingRate = 0.2f;
        
        [Header("검색 자동 시작 및 종료")]
        [SerializeField] private bool _isStartSearchingOnEnable = true;

        [Header("검색 타입")]
        [SerializeField] private LayerMask _targetMask;
        [SerializeField] private LayerMask _obstacleMask;
        [SerializeField] private Collider2D _myCollider;
        
        [Header("검사 이벤트")]
        [SerializeField] private FOVEvent _onSearchComplete = new();
        [SerializeField] private UnityEvent _onStartSearching = new();
        [SerializeField] private UnityEvent _onStopSearching = new();
        /// <summary>
        /// Null while no search loop runs; StartSearching checks it so that only one loop exists.
        /// </summary>
        private Coroutine _searchingCoroutine;

        /// <summary>
        /// Code subscribers are added to the serialized event, so its Invoke calls them together
        /// with the listeners set in the inspector.
        /// </summary>
        public event UnityAction<List<GameObject>> OnSearchComplete
        {
            add => _onSearchComplete.AddListener(value);
            remove => _onSearchComplete.RemoveListener(value);
        }
        
        private List<GameObject> _foundObjects = new ();
        
        private void OnEnable()
        {
            if(_isStartSearchingOnEnable)
                StartSearching();
        }
        
        private void OnDisable()
        {
            // Stops only when the search also starts automatically. A search started by hand is
            // halted by the engine when the object is deactivated, so only its handle is cleared
            // then.
            if(_isStartSearchingOnEnable)
                StopSearching();
            else if (!gameObject.activeInHierarchy)
                _searchingCoroutine = null;
        }

        /// <summary>
        /// A repeated call starts no second loop but still raises _onStartSearching.
        /// </summary>
        public void StartSearching()
        {
            if (_searchingCoroutine is null)
            {
                _searchingCoroutine = StartCoroutine(Search());
            }
            
            _onStartSearching.Invoke();
        }
        /// <summary>
        /// The first pass runs at once, before any wait. WaitForSeconds follows scaled time, and a
        /// changed _searchingRate applies from the next wait.
        /// </summary>
        private IEnumerator Search()
        {
            while (true)
            {
                FindTargets(ref _foundObjects);
                _onSearchComplete.Invoke(_foundObjects);
                yield return new WaitForSeconds(_searchingRate);
            }
        }
        
        /// <summary>
        /// With no loop running, it still clears the list and raises both events, so listeners
        /// always end up with an empty result.
        /// </summary>
        public void StopSearching()
        {
            if (_searchingCoroutine is not null)
            {
                StopCoroutine(_searchingCoroutine);
                _searchingCoroutine = null;
            }
            _foundObjects.Clear();
            _onSearchComplete.Invoke(_foundObjects);
            _onStopSearching.Invoke();
        }

        /// <summary>
        /// Buffer shared by both overlap queries; the loops read only the first searchedCount
        /// entries.
        /// </summary>
        private readonly List<Collider2D> _overlapResultColliders = new ();
        private void FindTargets(ref List<GameObject> result)
        {
            result.Clear();

            ContactFilter2D targetFilter = new ContactFilter2D
            {
                useTriggers = true,
                useLayerMask = true,
                layerMask = _targetMask
            };
            
            ContactFilter2D obstacleFilter = new ContactFilter2D
            {
                useTriggers = true,
                useLayerMask = true,
                layerMask = _obstacleMask
            };
            
            Vector3 position = transform.position;
            int searchedCount = Layered2DPhysics.OverlapCircle(position.z, position, Radius, targetFilter, _overlapResultColliders);
            
            for (int i = 0; i < searchedCount; i++)
            {
                Collider2D searchedCollider = _overlapResultColliders[i];
                
                // Keeps the searcher from finding itself when its own collider is on a target
                // layer.
                if (_myCollider != null && _myCollider.Equals(searchedCollider))
                    continue;

                Vector2 directionToTarget = (searchedCollider.transform.position- position).normalized;

                // Vector2.Angle gives 0 to 180 degrees, measured from local +x. With Angle 90, a
                // target 30 degrees off passes (30 < 45) but one 50 degrees off fails.
                float angle = Vector2.Angle(transform.right, directionToTarget);
                
                //시야 각을 검사
                if (angle < Angle / 2)
                {
                    float distance = Vector2.Distance(position, searchedCollider.transform.position);
                    
                    // The ray stops at the target's distance, so obstacles behind the target do
                    // not hide it.
                    bool isNotObstacle = !Layered2DPhysics.Raycast(position.z, position, directionToTarget, obstacleFilter, distance);

                    if (isNotObstacle)
                    {
                        result.Add(searchedCollider.gameObject);
                    }
                }
            }
            
            // The second query overwrites the buffer, which the cone pass has already used up.
            searchedCount = Layered2DPhysics.OverlapCircle(position.z, position, SurroundRadius, targetFilter, _overlapResultColliders);
                
            for (int i = 0; i < searchedCount; i++)
            {
                Collider2D searchedCollider = _overlapResultColliders[i];
                
                if (_myCollider != null && _myCollider.Equals(searchedCollider))
                    continue;

                // Targets already taken by the cone pass are skipped so that each GameObject
                // appears only once.
                if(result.Contains(searchedCollider.gameObject))
                    continue;

                Vector2 directionToTarget = (searchedCollider.transform.position- position).normalized;
                
                float distance = Vector2.Distance(position, searchedCollider.transform.position);

                bool isNotObstacle = !Layered2DPhysics.Raycast(position.z, position, directionToTarget, obstacleFilter, distance);

                if (isNotObstacle)
                {
                    result.Add(searchedCollider.gameObject);
                }
            }
        }

        /// <summary>
        /// Turns an angle in degrees into a unit vector. For a local angle, the z rotation is added
        /// first: angle 0 with rotation 90 gives (0, 1).
        /// </summary>
        private Vector2 DirectionFromAngle(float angle, bool global)
        {
            if (!global)
            {
                angle += transform.eulerAngles.z;
            }
            
            return new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad),Mathf.Sin(angle * Mathf.Deg2Rad));
        }
        
        /// <summary>
        /// A non-generic subclass is needed for Unity to serialize the list event and show it in
        /// the inspector.
        /// </summary>
        [Serializable]
        private class FOVEvent : UnityEvent<List<GameObject>>
        {
            
        }
    }
}
