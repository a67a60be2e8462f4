/*
 * Picks a direction for the agent to move away from a point, or along a given heading, while
 * avoiding obstacles within Distance. OnExecute builds the contact filters, sets the base
 * direction and casts along it; if that path is clear, the action ends at once. Otherwise OnUpdate
 * sweeps one angle step per frame on both sides of the base direction through CheckRayHit. That
 * sweep ends the action on the first clear direction, or keeps the direction whose obstacle is
 * farthest. DrawRaycastHit and CheckPointIsInInsideLayer share one hit buffer, so each reads its
 * hits before the next cast.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using ParadoxNotion;
using ParadoxNotion.Design;
using System;
using TalviNex.Layered2DSystem;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [ParadoxNotion.Design.Category("✫ TalviNex/Movement")]
    [ParadoxNotion.Design.Description("도망칠 방향을 구합니다.")]
    public class GetFleeDirection : global::NodeCanvas.Framework.ActionTask<Transform>
    {
        /// <summary>
        /// When true, the base direction is StartFleeDirection; otherwise it points from
        /// PlayerTransform's value to the agent.
        /// </summary>
        public global::NodeCanvas.Framework.BBParameter<bool> UseInputDirection;
        [ParadoxNotion.Design.ShowIf("_useInputDirection", 1)]
        public global::NodeCanvas.Framework.BBParameter<Vector3> StartFleeDirection;
        [ParadoxNotion.Design.ShowIf("_useInputDirection", 0)]
        public global::NodeCanvas.Framework.BBParameter<Vector3> PlayerTransform;
        public global::NodeCanvas.Framework.BBParameter<float> Distance;
        /// <summary>
        /// Degree is the step added to the sweep angle each frame, and MaxDegree is the limit
        /// tested before each step, both in degrees.
        /// </summary>
        public global::NodeCanvas.Framework.BBParameter<double> Degree, MaxDegree;
        /// <summary>
        /// Layer mask used by the obstacle casts.
        /// </summary>
        public global::NodeCanvas.Framework.BBParameter<LayerMask> LayerTag;
        /// <summary>
        /// When true, a direction with no obstacle must also end inside an area tagged
        /// InsideLayerTag to count as clear.
        /// </summary>
        public global::NodeCanvas.Framework.BBParameter<bool> UseInsideLayerCheck;
        [ParadoxNotion.Design.ShowIf("_useInsideLayerCheck", 1)]
        public global::NodeCanvas.Framework.BBParameter<LayerMask> InsideLayerMask;
        [ParadoxNotion.Design.ShowIf("_useInsideLayerCheck", 1), ParadoxNotion.Design.TagField]
        public global::NodeCanvas.Framework.BBParameter<string> InsideLayerTag;
        public global::NodeCanvas.Framework.BBParameter<bool> UseCircleCast;
        [ParadoxNotion.Design.ShowIf("_useCircleCast", 1)]
        public global::NodeCanvas.Framework.BBParameter<float> Radius;
        public global::NodeCanvas.Framework.BBParameter<Vector3> SaveValue;
        /// <summary>
        /// Set false when a clear direction is chosen and true when the farthest obstructed
        /// direction is chosen; HitPoint is written only in the second case.
        /// </summary>
        public global::NodeCanvas.Framework.BBParameter<bool> HaveHitPoint;
        public global::NodeCanvas.Framework.BBParameter<Vector3> HitPoint;
        private bool _useInputDirection => UseInputDirection.value;
        private bool _useInsideLayerCheck => UseInsideLayerCheck.value;
        private bool _useCircleCast => UseCircleCast?.value ?? false;
        /// <summary>
        /// Normalized base direction that every swept direction is rotated from.
        /// </summary>
        private Vector3 _defaultFleeDirection;
        /// <summary>
        /// Best direction so far; _distanceToObstacle and _hitPoint describe its obstacle, and a
        /// larger distance replaces all three.
        /// </summary>
        private Vector3 _fleeDirection;
        /// <summary>
        /// Current sweep offset in degrees, starting at 0 and tested both positively and
        /// negatively.
        /// </summary>
        private double _checkDegree;
        /// <summary>
        /// Chooses at random which side of the base direction is tested first on each frame.
        /// </summary>
        private bool _startLeft;
        private float _distanceToObstacle;
        private Vector3 _hitPoint;
        private ContactFilter2D _layerTagContactFilter;
        private ContactFilter2D _insideLayerMaskContactFilter;
        /// <summary>
        /// Shared hit buffer of 40 entries, allocated once and reused by every cast.
        /// </summary>
        private RaycastHit2D[] _raycastHitCache;
        #region NodeMethod
        protected override void OnExecute()
        {
            // Both filters are rebuilt on each execution, so changes to the masks or to the global
            // trigger setting take effect.
            _layerTagContactFilter = new ContactFilter2D()
            {
                useTriggers = Physics2D.queriesHitTriggers,
                useLayerMask = true,
                layerMask = LayerTag.value
            };

            _insideLayerMaskContactFilter = new ContactFilter2D()
            {
                useTriggers = Physics2D.queriesHitTriggers,
                useLayerMask = true,
                layerMask = InsideLayerMask.value
            };
            if (_raycastHitCache == null)
            {
                _raycastHitCache = new RaycastHit2D[40];
            }
            _distanceToObstacle = 0f;
            _checkDegree = 0f;
            _hitPoint = Vector3.zero;
            // The int overload excludes the upper bound, so this is a coin toss between 0 and 1.
            _startLeft = UnityEngine.Random.Range(0, 2) == 1;
            // Normalizing lets Distance scale the casts in world units; a zero vector normalizes
            // to zero.
            _defaultFleeDirection = _useInputDirection == true ? StartFleeDirection.value.normalized : (agent.position - PlayerTransform.value).normalized;
            _fleeDirection = _defaultFleeDirection;

            RaycastHit2D? raycastHit = DrawRaycastHit(_defaultFleeDirection);
            if (raycastHit == null)
            {
                if (_useInsideLayerCheck == true)
                {
                    // A clear cast whose end point lies outside the tagged area is not accepted.
                    // If the back-cast found that area, the distance to its hit scores the base
                    // direction; if it found nothing, the direction is dropped. Returning without
                    // EndAction leaves the action running, so OnUpdate starts the sweep.
                    if (CheckPointIsInInsideLayer(_defaultFleeDirection, out Vector3? localHitPoint) == false)
                    {
                        if (localHitPoint == null)
                        {
                            return;
                        }
                        float distance = Vector3.Distance(localHitPoint.Value, agent.position);
                        if (distance > _distanceToObstacle)
                        {
                            _fleeDirection = _defaultFleeDirection;
                            _distanceToObstacle = distance;
                            _hitPoint = localHitPoint.Value;
                        }
                        return;
                    }
                }
                // Clear base direction: the action ends successfully in this first call, and
                // HitPoint is left untouched.
                SaveValue.SetValue(_defaultFleeDirection);
                HaveHitPoint.SetValue(false);
                Debug.DrawRay(agent.position, _defaultFleeDirection, Color.blue, 1f);
                EndAction(true);
                return;
            }

            // An obstructed base direction becomes the first candidate, scored by the cast's
            // distance to the hit.
            _fleeDirection = _defaultFleeDirection;
            _distanceToObstacle = raycastHit.Value.distance;
            _hitPoint = raycastHit.Value.point;
        }
        /// <summary>
        /// Runs one sweep step per frame; on the first frame _checkDegree is 0, so the base
        /// direction is tested twice.
        /// </summary>
        protected override void OnUpdate()
        {
            if (_startLeft == true)
            {
                CheckRayHit(_checkDegree);
                // CheckRayHit ends the action when it finds a clear direction, so the other side
                // is skipped.
                if (isRunning == false) return;
                CheckRayHit(-_checkDegree);
            }
            else
            {
                CheckRayHit(-_checkDegree);
                if (isRunning == false) return;
                CheckRayHit(_checkDegree);
            }
            if (isRunning == false) return;

            // With Degree 15 and MaxDegree 90, the frames test 0, 15 and so on up to 90, then 105,
            // because 90 still passes this test; the frame at 105 finishes.
            if (_checkDegree <= MaxDegree.value)
            {
                _checkDegree += Degree.value;
                return;
            }

            // No clear direction was found in the sweep, so the farthest obstructed direction is
            // returned with its hit point.
            SaveValue.SetValue(_fleeDirection);
            HitPoint.SetValue(_hitPoint);
            HaveHitPoint.SetValue(true);
            Debug.DrawRay(agent.position, _fleeDirection, Color.blue, 1f);
            EndAction(true);
        }
        /// <summary>
        /// Tests one swept direction: either it ends the action as clear, or it becomes the best
        /// candidate if its obstacle is farther than the current best.
        /// </summary>
        private void CheckRayHit(double checkDegree)
        {
            Vector3 dir = GetDirectionByDegree(checkDegree);

            RaycastHit2D? raycastHit = DrawRaycastHit(dir);
            if (raycastHit == null)
            {
                if (_useInsideLayerCheck == true)
                {
                    if (CheckPointIsInInsideLayer(dir, out Vector3? localHitPoint) == false)
                    {
                        if (localHitPoint == null)
                        {
                            return;
                        }
                        float distance = Vector3.Distance(localHitPoint.Value, agent.position);
                        if (distance > _distanceToObstacle)
                        {
                            _fleeDirection = dir;
                            _distanceToObstacle = distance;
                            _hitPoint = localHitPoint.Value;
                        }
                        return;
                    }
                }
                SaveValue.SetValue(dir);
                HaveHitPoint.SetValue(false);

                Debug.DrawRay(agent.position, dir, Color.blue, 1f);
                // A clear side direction ends the action here, and the update stops checking.
                EndAction();
                return;
            }

            Vector2 hitPoint = raycastHit.Value.point;

            // Distance runs from the agent's position to the hit point; on a tie, the earlier
            // direction is kept.
            float localDistance = Vector3.Distance(hitPoint, agent.position);

            if (localDistance > _distanceToObstacle)
            {
                _fleeDirection = dir;
                _distanceToObstacle = localDistance;
                _hitPoint = hitPoint;
            }
        }
        /// <summary>
        /// Rotates the base direction counterclockwise in the XY plane; base (1, 0) at 90 degrees
        /// gives about (0, 1). The z component is always 0.
        /// </summary>
        private Vector3 GetDirectionByDegree(double degree)
        {
            double radians = degree * Mathf.Deg2Rad;
            double x = Math.Cos(radians) * _defaultFleeDirection.x - (Math.Sin(radians) * _defaultFleeDirection.y);
            double y = Math.Sin(radians) * _defaultFleeDirection.x + (Math.Cos(radians) * _defaultFleeDirection.y);
            return new Vector3((float)x, (float)y);
        }
        /// <summary>
        /// Casts from the agent along the direction for Distance, as a circle of Radius when
        /// UseCircleCast is set, passing the agent's z. Returns the first hit in buffer order whose
        /// GameObject is not the agent's, so the agent's own collider never counts, or null if
        /// there is none. The ray is drawn red on any hit and green otherwise.
        /// </summary>
        private RaycastHit2D? DrawRaycastHit(Vector3 direction)
        {
            Vector3 startPosition = agent.position;
            Color color = Color.green;

            int hitCount;
            if (UseCircleCast.value == true)
                hitCount = Layered2DPhysics.CircleCast(startPosition.z, startPosition, Radius.value, direction, _layerTagContactFilter, _raycastHitCache, Distance.value);
            else
                hitCount = Layered2DPhysics.Raycast(startPosition.z, startPosition, direction, _layerTagContactFilter, _raycastHitCache, Distance.value);

            if (hitCount > 0)
            {
                color = Color.red;
            }

            Debug.DrawRay(startPosition, direction * Distance.value, color);
            for (int i = 0; i < hitCount; i++)
            {
                RaycastHit2D localRaycastHit = _raycastHitCache[i];
                if (localRaycastHit.transform.gameObject != agent.gameObject)
                {
                    Debug.DrawRay(localRaycastHit.point, localRaycastHit.normal, color, 1);
                    return localRaycastHit;
                }
            }
            return null;
        }
        /// <summary>
        /// Checks whether the point at Distance along the direction lies in an area tagged
        /// InsideLayerTag, by casting from that point back toward the agent with InsideLayerMask.
        /// The first tagged hit sets hitPoint, and the result is true only when that hit is less
        /// than 0.1 units from the far point. With no tagged hit, hitPoint is null and the result
        /// is false.
        /// </summary>
        private bool CheckPointIsInInsideLayer(Vector3 direction, out Vector3? hitPoint)
        {
            Vector3 point = agent.position + direction * Distance.value;
            Color color = Color.cyan;


            int hitCount;
            if (UseCircleCast.value == true)
                hitCount = Layered2DPhysics.CircleCast(agent.position.z, point, Radius.value, -direction, _insideLayerMaskContactFilter, _raycastHitCache, Distance.value);
            else
                hitCount = Layered2DPhysics.Raycast(agent.position.z, point, -direction, _insideLayerMaskContactFilter, _raycastHitCache, Distance.value);

            // Draws axis markers at the far point that stay visible for ten seconds.
            Debug.DrawRay(new Vector3(point.x, point.y, agent.position.z), Vector3.up, Color.green, 10f);
            Debug.DrawRay(new Vector3(point.x, point.y, agent.position.z), Vector3.right, Color.red, 10f);
            Debug.DrawRay(new Vector3(point.x, point.y, agent.position.z), Vector3.forward, Color.blue, 10f);
            if (hitCount > 0)
            {
                color = Color.magenta;
            }

            Debug.DrawRay(point, direction * -Distance.value, color);
            for (int i = 0; i < hitCount; i++)
            {
                RaycastHit2D localRaycastHit = _raycastHitCache[i];
                if (localRaycastHit.transform.CompareTag(InsideLayerTag.value))
                {
                    hitPoint = localRaycastHit.point;
                    Debug.DrawRay(localRaycastHit.point, localRaycastHit.normal, color, 1);
                    return localRaycastHit.distance < 0.1f;
                }
            }
            hitPoint = null;
            return false;
        }
        #endregion
    }
}
