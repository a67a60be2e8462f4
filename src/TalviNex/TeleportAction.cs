/*
 * Moves one GameObject to a destination. If the destination is in the object's current scene, the
 * move goes through PositionTransistor; otherwise GameLevelTransistor loads the destination scene.
 * Afterwards _onTeleportEnded is called. GetTeleportUser picks the object, and
 * GetDestinationPosition decides between a fixed position and a name lookup. Execute starts the
 * coroutine itself, while ExecuteTeleport returns it so a calling coroutine can wait on it.
 */
using System;
using System.Collections;
using GameplayIngredients;
using GameplayIngredients.Actions;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    using SceneNames = SceneReference;
    
    [Callable("Game Objects", "Actions/ic-action-teleport.png")]
    public class TeleportAction : ActionBase
    {

        [InfoBox("Object To Teleport 배열에 이동할 오브젝트들을 직접 입력하거나\nTeleport Instigator를 체크하여 넘겨받는 Execute시 넘겨받는 Instigator를 이동시키도록 설정하세요.")]
        [InfoBox("텔레포트 오브젝트 배열은 여러 오브젝트를 할당해도 0번 인덱스의 오브젝트에 대해서만 텔레포트가 일어납니다.", EInfoBoxType.Warning)]
        [SerializeField, Label("텔레포트 오브젝트")]
        private GameObject[] _objectsToTeleport;
        
        [SerializeField]
        private bool _teleportInstigator;
        
        [Space]
        [SerializeField]
        private SceneReference _destinationScene;
        [SerializeField]
        private GameLevel _destinationGameLevel;
        
        
        [InfoBox("텔레포트 위치 우선순위\n" +
                 "1. Destination Transform: 현재 열려져있는 씬들 중 해당 오브젝트의 포지션으로 갑니다.\n" +
                 "2. Destination Name: 이동한 메인씬에서 해당 이름의 오브젝트가 있는지 찾습니다.\n" +
                 "3. Destination Position: 이동한 메인씬에서 해당 위치로 이동합니다.\n\n" +
                 " 높은 우선 순위부터 이동의 대상이 됩니다. 셋 중 하나만 입력하여야 합니다.")]
        [BoxGroup("텔레포트 위치 선택")]
        [Space]
        [SerializeField]
        private Vector3 _destinationPosition;
        [BoxGroup("텔레포트 위치 선택")]
        [SerializeField]
        private string _destinationName;
        [BoxGroup("텔레포트 위치 선택")]
        [SerializeField]
        private Transform _destinationTransform;

        [Space]
        [SerializeField, Label("전환 효과 출력(페이드 인 아웃)")]
        private bool _useTransitionEffect;
        
        
        [Space]
        [SerializeField]
        private Callable[] _onTeleportEnded;

        
        /// <summary>
        /// Gives read-only access to the configured destination scene.
        /// </summary>
        public SceneReference DestinationScene => _destinationScene;

        public override void Execute(GameObject instigator = null)
        {
            var targetObject = GetTeleportUser(instigator);
            if (targetObject == null)
                return;

            StartCoroutine(Teleport(targetObject));
        }

        /// <summary>
        /// Does the same work as Execute but yields, so a caller can wait for the transition and
        /// the callbacks to finish.
        /// </summary>
        public IEnumerator ExecuteTeleport(GameObject instigator = null)
        {
            var targetObject = GetTeleportUser(instigator);
            if (targetObject == null)
                yield break;

            yield return Teleport(targetObject);
        }

        /// <summary>
        /// The order is: transform position first; then, if a name is set, null so the name is
        /// used; otherwise _destinationPosition. For example, with no transform and the name
        /// "Spawn", the result is null and the name-based path runs.
        /// </summary>
        private Vector3? GetDestinationPosition()
        {
            if (_destinationTransform != null)
                return _destinationTransform.position;
            
            if (!string.IsNullOrEmpty(_destinationName))
                return null;
            
            return _destinationPosition;
        }

        /// <summary>
        /// The instigator is used only when _teleportInstigator is set and it is not null.
        /// Otherwise only index 0 of the array is used. An array slot that is null yields null, and
        /// the teleport is skipped.
        /// </summary>
        private GameObject GetTeleportUser(GameObject instigator = null)
        {
            if (_teleportInstigator && instigator != null)
            {
                return instigator;
            }

            if (_objectsToTeleport == null || _objectsToTeleport.Length == 0)
            {
                Debug.LogError("[TeleportToPositionAction] 텔레포트할 오브젝트가 존재하지 않습니다.");
                return null;
            }
            
            return _objectsToTeleport[0];
        }

        private IEnumerator Teleport(GameObject user)
        {
            // The position is read before any scene loads, so a transform destination must be in a
            // scene that is already open.
            var destinationPosition = GetDestinationPosition();
            
            yield return InternalTeleport();

            // The callbacks are called without an instigator, and only after the transition
            // coroutine has finished.
            if (_onTeleportEnded is { Length: > 0 })
            {
                Callable.Call(_onTeleportEnded);
            }

            IEnumerator InternalTeleport()
            {
                // With no destination scene, or one that matches the user's current scene, the
                // user stays in that scene and only its position changes.
                if (_destinationScene == null || _destinationScene == user.scene.name)
                {
                    // The name-based path passes true as the third argument instead of
                    // _useTransitionEffect.
                    var positionData = destinationPosition.HasValue
                        ? new PositionTransistorData(user, destinationPosition.Value, _useTransitionEffect)
                        : new PositionTransistorData(user, _destinationName, true);
                    
                    // StartTransition returns its coroutine through the out parameter; yielding it
                    // waits until the transition ends.
                    Manager.Get<PositionTransistor>().StartTransition(positionData, out var routine);
                    yield return routine;
                    yield break;
                }

                // The Player tag decides the isPlayer flag passed to the level transition.
                bool isPlayer = user.CompareTag("Player");
                // Without a GameLevel, a null startup-scene list is passed.
                var scenesToLoad = (_destinationGameLevel == null) ? null : _destinationGameLevel.StartupScenes;
                var gameLevelData = destinationPosition.HasValue
                    ? new GameLevelTransitionData(scenesToLoad, _destinationScene.SceneName, user, destinationPosition.Value, _useTransitionEffect, onLevelLoaded: null, isPlayer)
                    : new GameLevelTransitionData(scenesToLoad, _destinationScene.SceneName, user, _destinationName, _useTransitionEffect, onLevelLoaded: null, isPlayer);
                    
                // Waiting on the returned coroutine keeps the callbacks from firing before the
                // level transition completes.
                Manager.Get<GameLevelTransistor>().StartTransition(gameLevelData, out var coroutine);
                yield return coroutine;
            }
        }
    }
}
