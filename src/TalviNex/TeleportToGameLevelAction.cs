/*
 * Moves one object to a destination and runs _onTeleportEnded once the transition coroutine
 * finishes. A same-scene move goes through PositionTransistor, and a move into another scene goes
 * through GameLevelTransistor. The object is the instigator when _teleportInstigator is set and
 * one is passed, otherwise the first entry of _objectsToTeleport. The target is a transform's
 * position, a named object or a fixed position, checked in that order. Execute starts the work as
 * a coroutine on this component, and ExecuteTeleport returns it so a caller can yield on it.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;

namespace TalviNex
{
    [AdvancedHierarchyIcon("Assets/_Project/Maps/ArdenHouse/Sprites/ArdenHouse_Bar_Door.png")]
    [Callable("Game Objects", "Actions/ic-action-teleport.png")]
    public class TeleportToGameLevelAction : ActionBase
    {
        [SerializeField] private GameObject[] _objectsToTeleport;
        [SerializeField] private bool _teleportInstigator;

        [Space]
        [SerializeField] private SceneReference _destinationScene;
        [SerializeField] private GameLevel _destinationGameLevel;
        [Space]
        [SerializeField] private Vector3 _destinationPosition;
        [SerializeField] private string _destinationName;
        [SerializeField] private Transform _destinationTransform;

        [Space]
        [SerializeField] private bool _useTransitionEffect;

        [Space]
        [SerializeField] private Callable[] _onTeleportEnded;
        
        public SceneReference DestinationScene => _destinationScene;
        
        private void OnValidate()
        {
            // An assigned but empty array passes this editor check, and GetTeleportUser logs that
            // case at runtime instead.
            if (_objectsToTeleport == null && !_teleportInstigator)
                Debug.LogError("텔레포트할 오브젝트를 입력한 배열이나 Instigator를 텔레포트하도록 사용 둘 중 하나는 값이 입력되어 있어야 합니다.");
        }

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
        /// A null return selects the by-name move. Example: a set transform wins even if a name is
        /// filled in. A name with no transform gives null, and neither gives _destinationPosition,
        /// which defaults to the origin.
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
            // Unity's implicit bool treats a destroyed instigator as absent, so the array is used
            // instead.
            if (_teleportInstigator && instigator)
                return instigator;

            if (_objectsToTeleport == null || _objectsToTeleport.Length == 0)
            {
                Debug.LogError($"[{nameof(TeleportToPositionAction)}] 텔레포트할 오브젝트가 존재하지 않습니다.");
                return null;
            }

            // Later entries are never teleported.
            return _objectsToTeleport[0];
        }
        
        private System.Collections.IEnumerator Teleport(GameObject user)
        {
            var destinationPosition = GetDestinationPosition();

            // The same-scene path is taken when no destination scene is set or it matches the
            // user's current scene name.
            if (_destinationScene == null || _destinationScene == user.scene.name)
            {
                var data = destinationPosition != null ?
                    new PositionTransistorData(user, destinationPosition.Value, _useTransitionEffect) :
                    new PositionTransistorData(user, _destinationName, true);

                Manager.Get<PositionTransistor>().StartTransition(data, out var coroutine);

                yield return coroutine;
            }
            else
            {
                // Only a Player-tagged traveler plays the transition sound.
                var player = user.CompareTag("Player");
                
                // With no GameLevel assigned, null startup scenes are passed on.
                var gameLevelScenes =
                    _destinationGameLevel == null ? null : _destinationGameLevel.StartupScenes;
                
                
                var data = destinationPosition != null ?
                    new GameLevelTransitionData(
                        gameLevelScenes,
                        _destinationScene.SceneName,
                        user,
                        destinationPosition.Value,
                        _useTransitionEffect,
                        playTransitionSound: player) :
                    new GameLevelTransitionData(
                        gameLevelScenes,
                        _destinationScene.SceneName,
                        user,
                        _destinationName,
                        _useTransitionEffect,
                        playTransitionSound: player);

                // The coroutine comes back through the out parameter, and yielding on it holds the
                // callables below until the transition ends.
                Manager.Get<GameLevelTransistor>().StartTransition(data, out var coroutine);

                yield return coroutine;
            }

            // A null or empty list skips the call, and the callables get no instigator.
            if (_onTeleportEnded?.Length > 0)
                Callable.Call(_onTeleportEnded);
        }
    }
}
