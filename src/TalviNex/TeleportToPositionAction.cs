/*
 * Moves one object within the loaded scenes through PositionTransistor and runs _onTeleportEnded
 * once that transition coroutine ends. The object is chosen from the instigator or the array, and
 * the target from a transform, a name or a position, in the priority the inspector notes give.
 * _useRigidbody is handed through to the transistor's data unchanged. Execute starts the coroutine
 * and returns immediately, while ExecuteTeleport exposes the same work so a caller can yield on
 * it.
 */
using NaughtyAttributes;
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    [Callable("Game Objects", "Actions/ic-action-teleport.png")]
    public class TeleportToPositionAction : ActionBase
    {
        [Label("텔레포트 오브젝트")]
        [SerializeField]
        [InfoBox("Object To Teleport 배열에 이동할 오브젝트들을 직접 입력하거나\nTeleport Instigator를 체크하여 넘겨받는 Execute시 넘겨받는 Instigator를 이동시키도록 설정하세요.", EInfoBoxType.Normal)]
        [InfoBox("텔레포트 오브젝트 배열은 여러 오브젝트를 할당해도 0번 인덱스의 오브젝트에 대해서만 텔레포트가 일어납니다.", EInfoBoxType.Warning)]
        private GameObject[] _objectsToTeleport;
        /// <summary>
        /// Honored only when a non-null, live instigator is passed; otherwise the array's first
        /// entry is used.
        /// </summary>
        [SerializeField] private bool _teleportInstigator;
        
        [InfoBox("텔레포트 위치 우선순위\n" +
                 "1. Destination Transform: 현재 열려져있는 씬들 중 해당 오브젝트의 포지션으로 갑니다.\n" +
                 "2. Destination Name: 이동한 메인씬에서 해당 이름의 오브젝트가 있는지 찾습니다.\n" +
                 "3. Destination Position: 이동한 메인씬에서 해당 위치로 이동합니다.\n\n"+
                 " 높은 우선 순위부터 이동의 대상이 됩니다. 셋 중 하나만 입력하여야 합니다.", EInfoBoxType.Normal)]
        [BoxGroup("텔레포트 위치 선택")]
        [Space]
        [SerializeField] private Vector3 _destinationPosition;
        
        [BoxGroup("텔레포트 위치 선택")]
        [SerializeField] private string _destinationName;
        
        [BoxGroup("텔레포트 위치 선택")]
        [SerializeField] private Transform _destinationTransform;

        [Space]
        [Label("전환 효과 출력(페이드 인 아웃)")]
        [SerializeField] private bool _useTransitionEffect;

        [SerializeField]
        [Label("Rigidbody로 이동")]
        [InfoBox("도착 지점에 트리거 충돌로 동작하는 요소가 있을 때 사용하는 것을 권장합니다.\n"+
                 "도착 후, 트리거 충돌 이벤트나 동작이 늦다면 사용하시면 됩니다.")]
        private bool _useRigidbody;

        [Space]
        [SerializeField] private Callable[] _onTeleportEnded;

        public override void Execute(GameObject instigator = null)
        {
            var user = GetTeleportUser(instigator);

            if (user == null)
                return;

            StartCoroutine(Teleport(user));
        }

        public System.Collections.IEnumerator ExecuteTeleport(GameObject instigator = null)
        {
            var user = GetTeleportUser(instigator);

            if (user == null)
                yield break;

            yield return Teleport(user);
        }

        /// <summary>
        /// Null means move to the object named _destinationName. A set transform wins over a name,
        /// and with neither, _destinationPosition is used even when left at the origin.
        /// </summary>
        private Vector3? GetDestinationPosition()
        {
            if (_destinationTransform)
                return _destinationTransform.position;
            
            if (!string.IsNullOrEmpty(_destinationName))
                return null;
            
            return _destinationPosition;
        }
        
        private GameObject GetTeleportUser(GameObject instigator = null)
        {
            if (_teleportInstigator && instigator)
                return instigator;

            if (_objectsToTeleport == null || _objectsToTeleport.Length == 0)
            {
                // Callers treat null as no teleport, so neither the move nor _onTeleportEnded
                // happens.
                Debug.LogError($"[{nameof(TeleportToPositionAction)}] 텔레포트할 오브젝트가 존재하지 않습니다.");
                return null;
            }

            return _objectsToTeleport[0];
        }

        private System.Collections.IEnumerator Teleport(GameObject user)
        {
            var destinationPosition = GetDestinationPosition();
            
            var data = destinationPosition != null ?
                    new PositionTransistorData(user, destinationPosition.Value, _useTransitionEffect, useRigidbody: _useRigidbody) :
                    new PositionTransistorData(user, _destinationName, true, useRigidbody: _useRigidbody);

            // The transistor is fetched from Manager on every teleport, and StartTransition hands
            // its coroutine back through the out parameter.
            Manager.Get<PositionTransistor>().StartTransition(data, out var coroutine);
            
            yield return coroutine;
            
            // Reached only after the yield above, so these callables, which get no instigator, run
            // once the move has finished.
            if (_onTeleportEnded?.Length > 0)
                Callable.Call(_onTeleportEnded);
        }
    }
}
