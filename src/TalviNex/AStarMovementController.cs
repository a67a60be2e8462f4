/*
 * Supplies movement input for a character by following A* paths from its Seeker. A search toward a
 * point, a transform or a random spot reports back through OnPathComplete. That callback stores
 * the path and raises a completed, failed or already-arrived event. Each
 * GetDirectionToCurrentWaypoint call skips waypoints that are already within reach. It then sets
 * MovementInputAmount to the unit vector toward the current waypoint.
 */
using Pathfinding;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex
{
    [RequireComponent(typeof(Seeker))]
    public class AStarMovementController : MonoBehaviour, TalviNex.Input.IMoveInput
    {
        public UnityEvent OnPathSearchComplete = new UnityEvent();
        public UnityEvent OnPathSearchFailed = new UnityEvent();
        public UnityEvent OnReachEndOfPath = new UnityEvent();
        
        [SerializeField] private Seeker _seeker;
        private Path _path;
        /// <summary>
        /// Distance at which a waypoint counts as reached; it is also the length below which a
        /// whole path counts as already arrived.
        /// </summary>
        private float _nextWaypointDistance = 0.25f;

        private int _currentWaypoint;

        public Vector2 MovementInputAmount { get; private set; }

        private void Awake()
        {
            if (_seeker == null)
            {
                _seeker = GetComponent<Seeker>();
            }
        }

        private void OnPathComplete(Path p)
        {
            if (p.error == false)
            {
                _path = p;
                _currentWaypoint = 0;

                // A path shorter than the reach distance means the character is effectively there,
                // so the end event fires instead of the completion event.
                if (_path.GetTotalLength() < _nextWaypointDistance)
                {
                    OnReachEndOfPath.Invoke();
                }
                else
                {
                    OnPathSearchComplete.Invoke();
                }
            }
            else
            {
                OnPathSearchFailed.Invoke();
            }
        }

        public void SearchPathToTarget(Vector2 target)
        {
            _seeker.StartPath(transform.position, target, OnPathComplete);
        }
        
        public void SearchPathToTarget(Transform target)
        {
            _seeker.StartPath(transform.position, target.position, OnPathComplete);
        }

        public void SearchRandomPath(int minUnit, int maxUnit)
        {
            // Random path lengths are measured in A* cost, 1000 per world unit, so units 3 to 5
            // become a length from 3000 up to 4999, since the integer Range excludes its maximum.
            var rangeRandom = UnityEngine.Random.Range(minUnit * 1000, maxUnit *1000);
            RandomPath path = RandomPath.Construct(transform.position, rangeRandom);
            path.spread = maxUnit * 1000;
            GetComponent<Seeker>().StartPath(path, OnPathComplete);
        }

        public void GetDirectionToCurrentWaypoint()
        {
            if (_path != null)
            {
                // GetToNextWaypoint returns false only after stepping forward, so this loop ends
                // within the number of waypoints.
                while (GetToNextWaypoint() == false) {}

                MovementInputAmount = (_path.vectorPath[_currentWaypoint] - transform.position).normalized;
            }
        }

        /// <summary>
        /// Returns true when the current waypoint is still out of reach, or when the last waypoint
        /// is reached; in the last case it raises OnReachEndOfPath, which repeats on each call
        /// while the character stands at the end.
        /// </summary>
        private bool GetToNextWaypoint()
        {
            if (Vector3.Distance(transform.position, _path.vectorPath[_currentWaypoint]) < _nextWaypointDistance)
            {
                if (_currentWaypoint + 1 < _path.vectorPath.Count)
                {
                    _currentWaypoint++;
                }
                else
                {
                    OnReachEndOfPath.Invoke();
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }
    }
}
