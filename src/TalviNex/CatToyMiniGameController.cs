/*
 * Runs one cat toy spot. TryCallCats makes a noise and, when the spot is free, resets
 * CatToyEventManager to this toy's position so that responding cats can register. TryStartMiniGame
 * then sends "TryStartPlaying" to the nearest registered cat's state machine. A cat claims the
 * spot through TryStartCatApproaching. The occupied flag is cleared by cancel, fail,
 * ReleaseCatToy, or the start of any dialogue conversation. The remaining public methods pass
 * judge, perfect-score and success signals on to listeners.
 */
using System;
using TalviNex.Utility;
using GameplayIngredients;
using JetBrains.Annotations;
using PixelCrushers.DialogueSystem;
using NaughtyAttributes;
using NodeCanvas.StateMachines;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class CatToyMiniGameController : MonoBehaviour
    {
        [SerializeField, ReadOnly] Location _location;
        [SerializeField, ReadOnly] bool _isOccupied;
        [SerializeField, ReadOnly] Transform _occupingCat;

        [SerializeField] PlayingCatTargetPositionSetter[] _playingCatTargetPositionList;
        [SerializeField] UnityEvent OnJudgePerfectScore = new UnityEvent();

        /// <summary>
        /// Static, so all controllers share it; it is fetched on the first TryCallCats call from
        /// any instance.
        /// </summary>
        static NoiseManager _noiseManager;

        public event Action OnMiniGameStarted;
        public event Action OnMiniGameCanceled;
        public event Action OnMiniGameFailed;
        public event Action OnMiniGameSuccess;
        public event Action OnJudge;
        
        
        void OnValidate()
        {
            if (_location == null)
            {
                _location = GetComponentInParent<Location>();
            }
        }

        /// <summary>
        /// Subscribes only if DialogueManager already exists when this component is enabled; if it
        /// does not, conversations will not cancel this game.
        /// </summary>
        void OnEnable()
        {
            if (DialogueManager.Instance)
            {
                DialogueManager.Instance.conversationStarted += OnStartConversation;
            }
        }

        void OnDisable()
        {
            if (DialogueManager.Instance)
            {
                DialogueManager.Instance.conversationStarted -= OnStartConversation;
            }
        }

        public bool TryCallCats(string entityKind, string tag)
        {
            if (_noiseManager == null)
            {
                _noiseManager = Manager.Get<NoiseManager>();
            }
            // The noise is raised even while the spot is occupied; only the registration reset
            // below is skipped.
            _noiseManager.GenerateNoise(entityKind, tag, transform, _location.Area);

            // Returning early leaves the current cat list untouched, so the cat already playing
            // keeps its claim.
            if (_isOccupied)
            {
                return false;
            }
            
            CatToyEventManager.InitializeBeforeResisterCats(transform);
            return true;
        }

        public bool TryStartMiniGame()
        {
            Transform catTransform = CatToyEventManager.FindNearestCat();
            // Unity's bool check also treats a destroyed transform as absent.
            if (catTransform)
            {
                FSMOwner fsm = catTransform.GetComponentInChildren<FSMOwner>();
                if (fsm)
                {
                    // Returns true once the event is sent, whether or not the cat's state machine
                    // accepts it.
                    fsm.SendEvent("TryStartPlaying", this, gameObject);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The first cat to call wins; later calls get false until occupancy is cleared.
        /// </summary>
        public bool TryStartCatApproaching(Transform catTransform)
        {
            if (_isOccupied)
            {
                return false;
            }

            _occupingCat = catTransform;
            _isOccupied = true;
            return true;
        }
        
        /// <summary>
        /// Only notifies listeners; occupancy was already set by TryStartCatApproaching.
        /// </summary>
        public void StartMiniGame()
        {
            OnMiniGameStarted?.Invoke();
        }

        public void CancelMiniGame()
        {
            _isOccupied = false;
            OnMiniGameCanceled?.Invoke();
        }

        public void FailMiniGame()
        {
            _isOccupied = false;
            OnMiniGameFailed?.Invoke();
        }

        /// <summary>
        /// Frees the spot without raising any event, unlike cancel and fail.
        /// </summary>
        [UsedImplicitly]
        public void ReleaseCatToy()
        {
            _isOccupied = false;
        }

        [UsedImplicitly]
        public void InvokeOnJudgeEvent()
        {
            OnJudge?.Invoke();
        }

        [UsedImplicitly]
        public void InvokeOnJudgePerfectScoreEvent()
        {
            OnJudgePerfectScore?.Invoke();
        }

        [UsedImplicitly]
        public void InvokeOnSuccessEvent()
        {
            OnMiniGameSuccess?.Invoke();
        }

        [UsedImplicitly]
        public void SetPlayingCatTargetPosition(Vector2 vector)
        {
            var lookDirection = Utility.Utility.GetVectorDirection(vector);

            if (_playingCatTargetPositionList.TryFind(x => x.LookDirection == lookDirection, out var setter))
            {
                transform.localPosition = setter.Position;
            }
        } 
        

        [Serializable]
        class PlayingCatTargetPositionSetter
        {
            public Utility.Utility.LookDirection LookDirection;
            public Vector2 Position;
        }
        
        /// <summary>
        /// Any conversation start cancels, even when the spot is free, so OnMiniGameCanceled still
        /// fires.
        /// </summary>
        void OnStartConversation(Transform actor)
        {
            CancelMiniGame();
        }
    }
}
