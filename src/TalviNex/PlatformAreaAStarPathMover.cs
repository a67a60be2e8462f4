/*
 * Moves a platform along random A* paths. A random path request goes to the Seeker, and Update
 * steps the root transform toward each waypoint in turn. When the last waypoint is reached, or no
 * path exists, a new random request starts. While a request is pending, movement pauses until
 * SetPath receives the result.
 */
using Pathfinding;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TalviNex
{
    public class PlatformAreaAStarPathMover : MonoBehaviour
    {
        /// <summary>
        /// 목표 지점에 도착했다고 판단하는 거리
        /// </summary>
        [SerializeField] private float _nextWaypointDistance = 0.25f;

        [SerializeField] private Transform _rootTransform;
        [SerializeField] private Seeker _seeker;

        [SerializeField] private float _moveSpeed = 0.01f;

        [SerializeField] private int _minUnitToMove;
        [SerializeField] private int _maxUnitToMove;
        
        private Path _path;
        private Vector3 _destination;
        private float _min;
        private float _max;
        private bool _isZeroBothMinAndMax;

        private int _waypointIndex;
        
        private bool _stopWhileMakePath;

        /// <summary>
        /// Starts a new random path, with an aim point 10 units from this object in the direction
        /// of the other object.
        /// </summary>
        public void CheckCollisionWithOther(GameObject other)
        {
            var start = transform.position;
            var direction = (other.transform.position - start).normalized;
            var aim = start + direction * 10;
            StartPathToRandom(aim);
        }
        
        private void Update()
        {
            if (_stopWhileMakePath)
            {
                return;
            }
            
            // A false result means the waypoint index just advanced, so this frame does no
            // movement.
            if (!GetToNextWaypoint(out var reachingEnd))
            {
                return;
            }
            

            if (reachingEnd)
            {
                StartPathToRandom();
            }
            else
            {
                // Moves the root transform, while the distance to the waypoint is measured from
                // this component's own transform.
                _rootTransform.position = Vector3.MoveTowards(_rootTransform.position,
                    _path.vectorPath[_waypointIndex],
                    _moveSpeed * UnityEngine.Time.deltaTime);
            }
        }
        
        // 다음 웨이포인트로 가는지 확인하는 메서드
        private bool GetToNextWaypoint(out bool reachingEnd)
        {
            // A missing or empty path counts as reaching the end, so Update requests a new one.
            if (_path == null || _path.vectorPath.Count <= 0)
            {
                reachingEnd = true;
                return true;
            }
            
            if (Vector2.Distance(transform.position, _path.vectorPath[_waypointIndex]) < _nextWaypointDistance)
            {
                if (_waypointIndex + 1 < _path.vectorPath.Count)
                {
                    _waypointIndex++;
                    reachingEnd = false;
                    return false;
                }

                reachingEnd = true;
                return true;
            }

            reachingEnd = false;
            return true;
        }

        /// <summary>
        /// Blocks Update until the callback arrives. The path length is a random integer from min
        /// units times 1000 up to, but not including, max units times 1000, matching the
        /// pathfinding library's integer cost scale. With 1 and 3, the length falls between 1000
        /// and 2999.
        /// </summary>
        private void StartPathToRandom(Vector3 aim = default)
        {
            _stopWhileMakePath = true;
            var offset = Random.Range(_minUnitToMove * 1000, _maxUnitToMove * 1000);
            var randomPath = RandomPath.Construct(transform.position, offset);
            randomPath.spread = _maxUnitToMove * 1000;
            randomPath.aim = aim;
            randomPath.aimStrength = 0;
            _seeker.StartPath(randomPath, SetPath);
        }

        /// <summary>
        /// Seeker callback: restarts at the first waypoint and resumes movement.
        /// </summary>
        private void SetPath(Path path)
        {
            _path = path;
            _waypointIndex = 0;
            _stopWhileMakePath = false;
        }
    }
}
