/*
 * Moves a group of hot air balloons and their platform along a path once the balloons together
 * reach enough power, and can also restore the finished state from saved data. Balloon flame
 * increases and applied status effects both lead into the parameterless RequestFly. That method
 * starts the Fly coroutine only once and marks the puzzle completed before the flight begins. Fly
 * pauses the game as a cutscene and plays balloon and bridge animations in phases. It then tweens
 * the platform rigidbody and a shadow group node by node, and finally swaps which moving platform
 * areas are enabled. OnEnable must run first, because it builds the child platform list that both
 * Fly and ApplyFromSaveData switch on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.Core.EventTriggerArea;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class HotAirBalloonManager : MonoBehaviour
    {
        [SerializeField, Label("이동 경로")] private HotAirBalloonPath _path;
        [SerializeField] private StatusEffectHandler _statusEffectHandler;
        [SerializeField, Label("열기구 매니저의 움직이는 플랫폼 영역")] private MovingPlatformArea _movingPlatformArea;
        [SerializeField, Label("열기 물약 상태 효과")] private StatusEffectDefinition _heatStatusEffectDefinition;
        [SerializeField, Label("그림자 그룹 Transform")] private Transform _shadowGroupTransform;
        [SerializeField, Label("상태 효과 리스너")] private GameObject _statusEffectListener;
        [SerializeField, Label("다리 이음새")] private HotAirBalloonBridgeJoint[] _hotAirBalloonBridgeJoints;
        
        /// <summary>
        /// Only OnValidate and the editor button fill this array, so it reflects the hierarchy as
        /// of the last editor refresh; runtime code never rebuilds it.
        /// </summary>
        [SerializeField, ReadOnly, Label("열기구 목록")]
        private HotAirBalloon[] _hotAirBalloons;

        /// <summary>
        /// Compared against the sum of every balloon's CalculatePower; with the default of 1, two
        /// balloons reporting 0 and 1 are enough to fly.
        /// </summary>
        [SerializeField, Label("작동에 필요한 힘")]
        private int _thresholdPower = 1;

        [SerializeField, Label("날기 동작이 시작됐을 때")]
        private UnityEvent<HotAirBalloonManager> _onFlyBegin;

        [SerializeField, Label("날기 동작이 완료됐을 때")]
        private UnityEvent<HotAirBalloonManager> _onFlyComplete;

        [FormerlySerializedAs("_onLoadFlyComplete"), FormerlySerializedAs("Every_onFlyComplete"), SerializeField, Label("날기 완료 상태를 불러올 때")]
        private UnityEvent<HotAirBalloonManager> _onLoadCompletedFly;

        /// <summary>
        /// Reused for every path segment, so the coroutine does not create a new wait object per
        /// node.
        /// </summary>
        private readonly WaitForFixedUpdate _waitForFixedUpdate = new WaitForFixedUpdate();
        /// <summary>
        /// Holds the moving platform areas found under this object, except the main one; they stay
        /// disabled while the balloons are in use and are switched on once the flight finishes or a
        /// completed save is loaded.
        /// </summary>
        private readonly List<MovingPlatformArea> _childMovingPlatformAreas = new List<MovingPlatformArea>();

        /// <summary>
        /// Set to true when a flight starts, not when it ends, so a second RequestFly during the
        /// flight is ignored and a save taken mid-flight records completion.
        /// </summary>
        private bool _isCompleted;
        public bool IsCompleted => _isCompleted;

        private void OnValidate()
        {
            _hotAirBalloons = GetComponentsInChildren<HotAirBalloon>();
        }

        [Button("열기구 찾기")]
        private void FindHotAirBalloons()
        {
            _hotAirBalloons = GetComponentsInChildren<HotAirBalloon>();
        }

        private void OnEnable()
        {
            _childMovingPlatformAreas.AddRange(GetComponentsInChildren<MovingPlatformArea>());
            // The main area is removed so that only the other areas are toggled; it can be picked
            // up by the search if it sits in this hierarchy.
            _childMovingPlatformAreas.Remove(_movingPlatformArea);
            _statusEffectHandler.OnApply += ApplyHeatStatusAtHotAirBalloons;
            foreach (HotAirBalloon hotAirBalloon in _hotAirBalloons)
            {
                hotAirBalloon.OnManaFlameCountIncreased += RequestFly;
            }

            // Children stay off until completion, so only the main area is active while the
            // balloons move.
            foreach (MovingPlatformArea childMovingPlatformArea in _childMovingPlatformAreas)
            {
                childMovingPlatformArea.enabled = false;
            }
        }

        private void OnDisable()
        {
            _statusEffectHandler.OnApply -= ApplyHeatStatusAtHotAirBalloons;
            foreach (HotAirBalloon hotAirBalloon in _hotAirBalloons)
            {
                hotAirBalloon.OnManaFlameCountIncreased -= RequestFly;
            }

            foreach (MovingPlatformArea childMovingPlatformArea in _childMovingPlatformAreas)
            {
                childMovingPlatformArea.enabled = true;
            }
            // Re-enabling the children and clearing the list here stops a later OnEnable from
            // adding duplicates.
            _childMovingPlatformAreas.Clear();
        }

        /// <summary>
        /// Runs for every status effect the handler applies, without checking its definition: every
        /// balloon is asked to inflate, and then the power check runs.
        /// </summary>
        private void ApplyHeatStatusAtHotAirBalloons(StatusEffect statusEffect)
        {
            foreach (HotAirBalloon hotAirBalloon in _hotAirBalloons)
            {
                hotAirBalloon.RequestInflateByPotion();
            }

            RequestFly();
        }

        /// <summary>
        /// Called when a balloon's mana flame count rises; if the heat effect is already active,
        /// the balloons are asked to inflate again before the power check.
        /// </summary>
        private void RequestFly(HotAirBalloon a)
        {
            if (_statusEffectHandler.Contains(_heatStatusEffectDefinition))
            {
                foreach (HotAirBalloon hotAirBalloon in _hotAirBalloons)
                {
                    hotAirBalloon.RequestInflateByPotion();
                }
            }
            RequestFly();
        }

        /// <summary>
        /// Restores saved progress with no animation or pause; a false value only clears the flag
        /// and leaves the scene as it is.
        /// </summary>
        internal void ApplyFromSaveData(bool isComplete)
        {
            _isCompleted = isComplete;
            if (!isComplete) return;


            foreach (HotAirBalloon hotAirBalloon in _hotAirBalloons)
            {
                hotAirBalloon.Complete();
            }
            // The platform jumps straight to the final node; with an empty path it does not move.
            var lastNode = _path.Nodes.LastOrDefault();
            if (lastNode != null)
            {
                _movingPlatformArea.transform.position = lastNode.Position;
                SetPositionZ(_movingPlatformArea.transform, lastNode.Position.z);
            }

            // Applies Fly's shadow rule instantly, node by node. A node with HandleShadowYMoving
            // adds its rise from the previous node, and other nodes keep the current shadow Y, so
            // the shadow ends where a full flight would leave it.
            for (int index = 0; index < _path.Nodes.Length; index++)
            {
                var node = _path.Nodes[index];
                var targetPosition = node.Position;

                if (node.HandleShadowYMoving)
                {
                    var pastNode = index <= 0 ? node : _path.Nodes[index - 1];
                    targetPosition.y = _shadowGroupTransform.position.y + targetPosition.y - pastNode.Position.y;
                }
                else
                {
                    targetPosition.y = _shadowGroupTransform.position.y;
                }

                _shadowGroupTransform.position = targetPosition;
            }

            foreach (HotAirBalloonBridgeJoint hotAirBalloonBridgeJoint in _hotAirBalloonBridgeJoints)
            {
                hotAirBalloonBridgeJoint.TurnOnImmediately();
            }

            // These last steps mirror the end of Fly, so a loaded completed state leaves bridges,
            // platform areas and the listener as a live flight would.
            _movingPlatformArea.enabled = false;

            // This list is filled only by OnEnable, so these children are switched on only if the
            // manager has already been enabled.
            foreach (MovingPlatformArea movingPlatformArea in _childMovingPlatformAreas)
            {
                movingPlatformArea.enabled = true;
            }

            _statusEffectListener.SetActive(false);

            _onLoadCompletedFly?.Invoke(this);
        }

        private void RequestFly()
        {
            // The power check comes first; the flag is then set before the coroutine starts, so
            // repeated requests cannot start a second flight.
            if (CalculatePower() < _thresholdPower)
            {
                return;
            }

            if (_isCompleted)
            {
                return;
            }

            _isCompleted = true;
            StartCoroutine(Fly());
        }

        private IEnumerator Fly()
        {
            _onFlyBegin?.Invoke(this);
            const PauseType pauseType = PauseType.Cutscene | PauseType.Cutscene;
            PauseResumeExecuteInfo pauseResumeExecuteInfo = new PauseResumeExecuteInfo(this);
            // The same info object is passed to Resume at the end, so the game stays paused for
            // the whole coroutine.
            PauseController.Pause(pauseType, pauseResumeExecuteInfo);

            foreach (HotAirBalloon hotAirBalloon in _hotAirBalloons)
            {
                yield return hotAirBalloon.WaitForRemainAnimation();
            }

            // All marks are switched on before any wait, so their animations run together instead
            // of one after another.
            foreach (HotAirBalloon hotAirBalloon in _hotAirBalloons)
            {
                hotAirBalloon.TurnOnMark();
            }

            foreach (HotAirBalloon hotAirBalloon in _hotAirBalloons)
            {
                yield return hotAirBalloon.WaitForTurnOnMark();
            }
            
            foreach (var hotAirBalloon in _hotAirBalloons)
            {
                hotAirBalloon.Fly();
            }
            
            var movingPlatformRigidbody = _movingPlatformArea.Rigidbody;
            for (int index = 0; index < _path.Nodes.Length; index++)
            {
                var node = _path.Nodes[index];
                // Duration is the 2D distance from the platform's current position to the node,
                // ignoring z, divided by speed; for example, from (0,0) to (6,8) at speed 5 the
                // segment takes 2 seconds.
                var moveSec = Vector2.Distance(movingPlatformRigidbody.position, node.Position) / node.Speed;

                // The shadow tween is started but not awaited; it uses the platform tween's
                // duration and ease, so both finish together.
                if (node.HandleShadowYMoving)
                {
                    var pastNode = index <= 0 ? node : _path.Nodes[index - 1];
                    var targetPosition = node.Position;
                    targetPosition.z = _shadowGroupTransform.position.z;
                    // Shadow Y shifts by the node's rise from the previous node: with the shadow
                    // at -3, the previous node at y 2 and this node at y 5, the result is -3 + 5 -
                    // 2 = 0. For the first node the previous node is itself, so Y does not change.
                    targetPosition.y = _shadowGroupTransform.position.y + targetPosition.y - pastNode.Position.y;
                    _shadowGroupTransform
                        .DOMove(targetPosition, moveSec)
                        .SetEase(node.Ease)
                        .SetUpdate(UpdateType.Fixed);
                }
                else
                {
                    _shadowGroupTransform
                        .DOMoveX(node.Position.x, moveSec)
                        .SetEase(node.Ease)
                        .SetUpdate(UpdateType.Fixed);
                }

                // Running on fixed update keeps the rigidbody tween in step with physics; this is
                // the only tween the loop waits on.
                yield return movingPlatformRigidbody.DOMove(node.Position, moveSec)
                    .SetEase(node.Ease)
                    .SetUpdate(UpdateType.Fixed)
                    .WaitForCompletion();

                // Depth is not tweened; both objects jump to the node's z once the segment ends.
                SetPositionZ(_shadowGroupTransform.transform, node.Position.z);
                SetPositionZ(_movingPlatformArea.transform, node.Position.z);

                // One more physics step passes before the next segment reads the rigidbody
                // position for its distance.
                yield return _waitForFixedUpdate;
            }

            // As with the marks, the disappear and bridge animations are started for every item
            // before any waiting, so they overlap.
            foreach (HotAirBalloon hotAirBalloon in _hotAirBalloons)
            {
                hotAirBalloon.Disappear();
            }

            foreach (HotAirBalloon hotAirBalloon in _hotAirBalloons)
            {
                yield return hotAirBalloon.WaitForDisappear();
            }

            foreach (HotAirBalloonBridgeJoint hotAirBalloonBridgeJoint in _hotAirBalloonBridgeJoints)
            {
                hotAirBalloonBridgeJoint.TurnOn();
            }

            foreach (HotAirBalloonBridgeJoint hotAirBalloonBridgeJoint in _hotAirBalloonBridgeJoints)
            {
                yield return hotAirBalloonBridgeJoint.WaitForAnimation();
            }

            // Once the balloons are gone, the main platform area is turned off and the child areas
            // take over.
            _movingPlatformArea.enabled = false;
            foreach (MovingPlatformArea movingPlatformArea in _childMovingPlatformAreas)
            {
                movingPlatformArea.enabled = true;
            }

            _statusEffectListener.SetActive(false);
            PauseController.Resume(pauseType, pauseResumeExecuteInfo);
            _onFlyComplete?.Invoke(this);
        }

        private int CalculatePower()
        {
            // Adds up each balloon's own power; an empty balloon list gives 0.
            return _hotAirBalloons.Sum(hotAirBalloon => hotAirBalloon.CalculatePower());
        }
        
        private void SetPositionZ(Transform targetTransform, float z)
        {
            // Transform.position returns a copy, so the vector is changed and then assigned back.
            var position = targetTransform.position;
            position.z = z;
            targetTransform.position = position;
        }
    }
}
