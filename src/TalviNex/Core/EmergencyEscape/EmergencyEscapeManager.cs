/*
 * Gives the player a limited number of emergency escapes, each followed by a cooldown. Escape logs
 * the player's scene and position, then fades out and teleports the player either to the exit of
 * the last passed gate or to the witch house; once the count is spent, it forces sleep time
 * instead. The remaining count is kept in a global int variable and is refilled to the maximum
 * when a sleep fade-in ends. Update counts the cooldown down, and its setter raises an event
 * whenever the rounded-up whole second changes.
 */
using System;
using System.Collections;
using TalviNex.Core.WallClimbing;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Core.EmergencyEscape
{
    public class EmergencyEscapeManager : MonoBehaviour
    {
        /// <summary>
        /// Value that ResetEscapeCount writes into the global counter.
        /// </summary>
        [SerializeField] private int _maxEscapeCount;
        [SerializeField, GlobalVariableSelector(allowType: GlobalVariableData.Type.Int)]
        private int _remainEscapeCountID;
        [SerializeField] private float _escapeCooldown;
        private float _currentCooldown;
        /// <summary>
        /// Seconds for each fade out and each fade in around a teleport.
        /// </summary>
        [SerializeField] private float _fadeDuration = 0.5f;
        /// <summary>
        /// Set by FindExitPosition after a level loads; it is null when no object matches the last
        /// gate exit name, and Escape then falls back to the witch house.
        /// </summary>
        private Transform _exitPosition;
        public static EmergencyEscapeManager Instance { get; private set; }
        
        public int RemainEscapeCount => GlobalVariable.Get<int>(_remainEscapeCountID);
        public float CurrentCooldown 
        { 
            get => _currentCooldown;
            private set
            {
                // Comparing the ceiling before and after the assignment gives one event per
                // whole-second step: going from 2.1 to 1.9 fires with 2, while going from 1.9 to
                // 1.7 fires nothing.
                var lastCeilCooldown = Mathf.CeilToInt(_currentCooldown);
                _currentCooldown = value;
                if (lastCeilCooldown != CurrentCeilCooldown)
                {
                    OnCeilCooldownChanged?.Invoke(CurrentCeilCooldown);
                }
            }
        }
        public int CurrentCeilCooldown => Mathf.CeilToInt(_currentCooldown);
        public readonly UnityEvent<int> OnCeilCooldownChanged = new UnityEvent<int>();
        private GameObject _player => PlayerCharacterFinder.GameObject;
        public bool ExitPositionExist => _exitPosition != null;

        #region Methods
        
            private void Awake()
            {
                // A duplicate destroys only this component, and it still subscribes below;
                // OnDestroy unsubscribes it, and its Instance check leaves the surviving manager
                // registered.
                if (!Instance)
                {
                    Instance = this;
                }
                else
                {
                    Destroy(this);
                }
                
                GameLevelTransistor.OnEnterGameLevelCompleted += FindExitPosition;
                SleepCoroutineEvent.Coroutine_OnEndFadeIn += ResetEscapeCount;
            }

            private void OnDestroy()
            {
                if (Instance == this)
                {
                    Instance = null;
                }
                
                GameLevelTransistor.OnEnterGameLevelCompleted -= FindExitPosition;
                SleepCoroutineEvent.Coroutine_OnEndFadeIn -= ResetEscapeCount;
            }

            /// <summary>
            /// Written as a coroutine to fit the sleep event; it sets the count and ends
            /// immediately.
            /// </summary>
            private IEnumerator ResetEscapeCount()
            {
                GlobalVariable.Set(_remainEscapeCountID, _maxEscapeCount);
                yield break;
            }

            private void Update()
            {
                if (CurrentCooldown > 0)
                {
                    // Unscaled time keeps the countdown running while the time scale is slowed or
                    // zero, and clamping at 0 stops further setter calls.
                    CurrentCooldown = Mathf.Max(0, CurrentCooldown - UnityEngine.Time.unscaledDeltaTime);
                }
            }
            
            private void FindExitPosition(string enterSceneName, GameObject traveler)
            {
                _exitPosition = GameObject.Find(MonoGate.LastPassedGateExitName)?.transform;
            }
        
            public void Escape()
            {
                void WriteLog(string location, Vector3 position)
                {
                    var logPosition = new LogSchema.Vector3 { X = position.x, Y = position.y, Z = position.z };
                    LogManager.Write(new Log_UnstuckTeleport(location, logPosition));
                }

                WriteLog(_player.scene.name, _player.transform.position);
            
                // The branch checks the count before it is decremented.
                if (RemainEscapeCount > 0)
                {
                    StartCoroutine(_exitPosition != null ? TeleportToExitPosition() : TeleportToWitchHouse());
                }
                else
                {
                    SleepUtility.SetTimeToForceSleepTime();
                }

                // The cooldown restarts on every call, in both branches; Escape itself does not
                // check the cooldown.
                CurrentCooldown = _escapeCooldown;

                // For example, a count of 1 teleports and leaves 0, while a count of 0 forces
                // sleep and Max keeps the count at 0.
                GlobalVariable.Set(_remainEscapeCountID, Mathf.Max(0, RemainEscapeCount - 1));
            }

            private IEnumerator TeleportToExitPosition()
            {
                // The player is moved only while the screen is fully faded out.
                yield return ScreenTransition.FadeOutCoroutine(_fadeDuration);
                
                var wallClimber = _player.GetComponentInChildren<NewWallClimber>(); 
                // Any climb in progress is ended before the player is moved.
                if (wallClimber.IsClimbing)
                {
                    wallClimber.ClimbingEnd();
                }
                Teleporter.Teleport(new TeleportData(_player, _exitPosition.position));
                
                yield return ScreenTransition.FadeInCoroutine(_fadeDuration);
            }

            private IEnumerator TeleportToWitchHouse()
            {
                yield return ScreenTransition.FadeOutCoroutine(_fadeDuration);
                
                var wallClimber = _player.GetComponentInChildren<NewWallClimber>(); 
                if (wallClimber.IsClimbing)
                {
                    wallClimber.ClimbingEnd();
                }
                // Waits for the witch house teleport to finish, then places the character at the
                // awake position before fading back in.
                yield return SleepProcessor.Instance.WitchHouseTeleportAction.ExecuteTeleport(_player);

                SleepProcessor.Instance.MoveCharacterToAwakePosition(_player, true);
                
                yield return ScreenTransition.FadeInCoroutine(_fadeDuration);
            }
       
        #endregion
    }
}
