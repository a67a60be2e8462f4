/*
 * Relays the four GameLevelTransistor transition notifications to matching callable lists: enter
 * begin, enter completed, exit begin and exit completed. A notification is relayed only when its
 * scene equals the main scene name resolved for this object's scene. With PlayerOnly set, the
 * traveler must also carry the Player tag. Each list receives this component's GameObject as
 * instigator, not the traveler. Subscriptions to the static events follow the component's enabled
 * state.
 */
using GameplayIngredients;
using GameplayIngredients.Events;
using NaughtyAttributes;
using TalviNex.Utility.Attribute;
using UnityEngine;

namespace TalviNex
{
    [AdvancedHierarchyIcon("Assets/_Project/Storyline/Data/Sprites/WitchHouse_Door.png")]
    [AddComponentMenu("Gameplay Ingredients/Scene/On Enter | Exit GameLevel Event")]
    [Callable("Level", "")]
    public class OnEnterExitGameLevelEvent : EventBase
    {
        [InfoBox("체크 된 경우, 플레이어가 레벨을 이동할 때만 실행 합니다.")]
        public bool PlayerOnly = true;
        
        /// <summary>
        /// Resolved in Start, but OnEnable subscribes earlier, so a notification arriving in
        /// between compares against the serialized value.
        /// </summary>
        [SerializeField] [Utility.Attribute.ReadOnly] private string _targetMainSceneName;
        
        public Callable[] OnEnterGameLevelBeginEvent;
        public Callable[] OnEnterGameLevelCompletedEvent;
        public Callable[] OnExitGameLevelBeginEvent;
        public Callable[] OnExitGameLevelCompletedEvent;

        private void Start()
        {
            _targetMainSceneName = GameLevel.GetMainSceneName(gameObject.scene.name);
        }

        private void OnEnable()
        {
            // These are static events, so the matching removals in OnDisable keep a disabled or
            // destroyed component from being called.
            GameLevelTransistor.OnEnterGameLevelBegin += RegisterEnterBegin;
            GameLevelTransistor.OnEnterGameLevelCompleted += RegisterEnterCompleted;
            GameLevelTransistor.OnExitGameLevelBegin += RegisterExitBegin;
            GameLevelTransistor.OnExitGameLevelCompleted += RegisterExitCompleted;
        }

        private void OnDisable()
        {
            GameLevelTransistor.OnEnterGameLevelBegin -= RegisterEnterBegin;
            GameLevelTransistor.OnEnterGameLevelCompleted -= RegisterEnterCompleted;
            GameLevelTransistor.OnExitGameLevelBegin -= RegisterExitBegin;
            GameLevelTransistor.OnExitGameLevelCompleted -= RegisterExitCompleted;
        }

        /// <summary>
        /// The traveler is read only when PlayerOnly is set, so a null traveler is tolerated
        /// otherwise. A scene name that does not match ends the call silently.
        /// </summary>
        private void RegisterEnterBegin(string scene, GameObject traveler)
        {
            if (scene == _targetMainSceneName)
            {
                if (PlayerOnly)
                {
                    if (traveler.CompareTag("Player"))
                    {
                        Callable.Call(OnEnterGameLevelBeginEvent, gameObject);
                    }
                }
                else
                {
                    Callable.Call(OnEnterGameLevelBeginEvent, gameObject);
                }
            }
        }

        /// <summary>
        /// Same scene and tag filtering as RegisterEnterBegin, applied when an enter transition
        /// completes.
        /// </summary>
        private void RegisterEnterCompleted(string scene, GameObject traveler)
        {
            if (scene == _targetMainSceneName)
            {
                if (PlayerOnly)
                {
                    if (traveler.CompareTag("Player"))
                    {
                        Callable.Call(OnEnterGameLevelCompletedEvent, gameObject);
                    }
                }
                else
                {
                    Callable.Call(OnEnterGameLevelCompletedEvent, gameObject);
                }
            }
        }

        /// <summary>
        /// Same filtering, applied when an exit transition begins.
        /// </summary>
        private void RegisterExitBegin(string scene, GameObject traveler)
        {
            if (scene == _targetMainSceneName)
            {
                if (PlayerOnly)
                {
                    if (traveler.CompareTag("Player"))
                    {
                        Callable.Call(OnExitGameLevelBeginEvent, gameObject);
                    }
                }
                else
                {
                    Callable.Call(OnExitGameLevelBeginEvent, gameObject);
                }
            }
        }

        /// <summary>
        /// Same filtering, applied when an exit transition completes.
        /// </summary>
        private void RegisterExitCompleted(string scene, GameObject traveler)
        {
            if (scene == _targetMainSceneName)
            {
                if (PlayerOnly)
                {
                    if (traveler.CompareTag("Player"))
                    {
                        Callable.Call(OnExitGameLevelCompletedEvent, gameObject);
                    }
                }
                else
                {
                    Callable.Call(OnExitGameLevelCompletedEvent, gameObject);
                }
            }
        }
    }
}
