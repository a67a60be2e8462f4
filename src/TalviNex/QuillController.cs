/*
 * Drives drawing with the quill: it resolves the interactor's current target, checks that target's
 * cooldown, steps the target's progress every frame, and relays each stage both to the target and
 * to its own events. The controller does not end a drawing itself; CheckOutOfBounds and a full
 * progress bar only raise OnCancelRequested or OnCompleteRequested. OnComplete, OnCancel and
 * OnFinish take the target and id that PrepareDrawing produced. IsDrawable and _remainTime carry
 * the last cooldown check from CheckIfTargetIsDrawable through OnStart to OnFinish.
 */
using UnityEngine;
using NaughtyAttributes;
using TalviNex.Cat;
using TalviNex.Creature;
using TalviNex.Interaction;
using TalviNex.Time;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex
{
    public class QuillController : MonoBehaviour
    {
        [field: SerializeField] public Animator QuillAnimator { get; private set; }
        
        [SerializeField] private Interactor _interactor;
        [SerializeField] private SpriteRenderer _pageTargetIcon;

        [SerializeField] private QuillCoolTimeController _coolTimeController;
        [SerializeField] private LocalizedString _localizedString;
        
        /// <summary>
        /// Result of the latest CheckIfTargetIsDrawable; OnStart does nothing while it is false.
        /// </summary>
        public bool IsDrawable;
        /// <summary>
        /// Remaining cooldown from the latest check; null for unique targets or when no cooldown
        /// remains.
        /// </summary>
        private GameTime? _remainTime;
        
        [SerializeField] private UnityEvent<IDrawable> _onDrawingStart = new();
        [SerializeField] private UnityEvent<IDrawable> _onDrawing = new();
        [SerializeField] private UnityEvent<string> _onDrawingComplete = new();
        [SerializeField] private UnityEvent<string> _onDrawingCancel = new();
        [SerializeField] private UnityEvent<string> _onDrawingCancelFinish = new();
        [SerializeField] private UnityEvent<string> _onDrawingCompleteFinish = new();

        public event System.Action OnCancelRequested;
        public event System.Action OnCompleteRequested;
        
        public event UnityAction<IDrawable> DrawingStartEvent
        {
            add => _onDrawingStart.AddListener(value);
            remove => _onDrawingStart.RemoveListener(value);
        }
        public event UnityAction<IDrawable> DrawingEvent
        {
            add => _onDrawing.AddListener(value);
            remove => _onDrawing.RemoveListener(value);
        }
        public event UnityAction<string> DrawingCompleteEvent
        {
            add => _onDrawingComplete.AddListener(value);
            remove => _onDrawingComplete.RemoveListener(value);
        }
        public event UnityAction<string> DrawingCancelEvent
        {
            add => _onDrawingCancel.AddListener(value);
            remove => _onDrawingCancel.RemoveListener(value);
        }
        public event UnityAction<string> DrawingCancelFinishEvent
        {
            add => _onDrawingCancelFinish.AddListener(value);
            remove => _onDrawingCancelFinish.RemoveListener(value);
        }
        public event UnityAction<string> DrawingCompleteFinishEvent
        {
            add => _onDrawingCompleteFinish.AddListener(value);
            remove => _onDrawingCompleteFinish.RemoveListener(value);
        }

        public void RequestCancel()
        {
            OnCancelRequested?.Invoke();
        }

        /// <summary>
        /// Cancels when the interactor has lost its target, or when the previous target's collider
        /// is not one of the searched colliders (it has left the search area).
        /// </summary>
        public void CheckOutOfBounds(Interactable previousTarget, Interactable newTarget, Collider2D[] searchedColliders)
        {
            // A null previousTarget also counts as not searched. Example: if the previous target's
            // collider is in searchedColliders and newTarget is set, nothing happens; if either
            // condition fails, one cancel request is raised.
            var hasLostTarget = newTarget == null;
            var isPreviousTargetSearched = previousTarget && System.Array.Exists(searchedColliders, x => x == previousTarget.Collider);

            if (hasLostTarget || !isPreviousTargetSearched)
            {
                RequestCancel();
            }
        }

        public void PrepareDrawing(out IDrawable target, out string targetID)
        {
            var drawTarget = _interactor.TargetInteractable;
            // No target gives an empty id, while a target without an IDrawable below gives a null
            // id instead.
            if (drawTarget == null)
            {
                target = null;
                targetID = string.Empty;
                return;
            }

            target = drawTarget.GetComponent<IDrawable>();
            if (target == null)
            {
                targetID = null;
                return;
            }

            targetID = target.ID;
            _pageTargetIcon.enabled = false;
        }

        public bool CheckIfTargetIsDrawable(IDrawable target)
        {
            // Only a Drawable with unique rarity skips the cooldown; other IDrawable types are
            // treated as non-unique.
            bool isUniqueToDraw = (target as Drawable)?.EntityKindIdentifier.RarityType == EntityRarityType.Unique;
            // The Unity object test is false for null or destroyed targets and for IDrawable types
            // that are not Unity objects; in that case the cooldown lookup is skipped and
            // _remainTime keeps its previous value.
            IsDrawable = (target as UnityEngine.Object) && _coolTimeController.CheckCreatureDrawable(target.ID, out _remainTime, isUniqueToDraw);
            return IsDrawable;
        }
        
        public void OnStart(IDrawable target)
        {
            if (!IsDrawable)
            {
                return;
            }
            
            target.DrawingStart();
            // Stops any earlier progress loop on this component before starting a new one.
            StopAllCoroutines();
            StartCoroutine(ExecuteDrawing(target));
            _onDrawingStart?.Invoke(target);
        }

        private System.Collections.IEnumerator ExecuteDrawing(IDrawable target)
        {
            while (true)
            {
                OnDrawing(target);
                // Raised on every frame in which Progress is at 1, for as long as this coroutine
                // keeps running.
                if (target.Progress >= 1)
                {
                    OnCompleteRequested?.Invoke();
                }
                yield return null;
            }
        }

        public void OnDrawing(IDrawable target)
        {
            if (target == null)
            {
                return;
            }

            // The target advances or drains its own Progress according to its IsDrawing flag, and
            // listeners then read that value.
            target.Drawing();
            _onDrawing?.Invoke(target);
        }
        
        public void OnComplete(IDrawable target, string targetID)
        {
            // The icon comes from the encyclopedia for creatures and from cat data for cats; a
            // null target or any other type clears the sprite.
            _pageTargetIcon.sprite = target?.Type switch
            {
                IDrawable.DrawableType.Creature => Encyclopedia.GetEncyclopediaInfo(targetID)?.NotificationIcon,
                IDrawable.DrawableType.Cat => CatDataManager.GetCatDataAsset(targetID)?.NotificationIcon,
                _ => null
            };
            _pageTargetIcon.enabled = true;
            
            target?.DrawingComplete(targetID);
            // Only basic-rarity Drawables start a cooldown; unique targets and non-Drawable
            // targets do not.
            if((target as Drawable)?.EntityKindIdentifier.RarityType == EntityRarityType.Basic)
            {
                _coolTimeController.StartCheckQuillCoolTime(targetID);
            }
            _onDrawingComplete?.Invoke(targetID);
        }

        public void OnCancel(IDrawable target, string targetID)
        {
            target?.DrawingCancel(targetID);
            _onDrawingCancel?.Invoke(targetID);
        }
        
        public void OnFinish(IDrawable target, string targetID, bool completed)
        {
            target?.DrawingFinish(targetID, completed);
            // A completed drawing raises its finish event and returns before the cooldown notice.
            if (completed)
            {
                _onDrawingCompleteFinish?.Invoke(targetID);
                return;
            }
            else
            {
                _onDrawingCancelFinish?.Invoke(targetID);
            }
            
            // A cancel that follows a failed drawability check with time left posts a system
            // message with the target's localized name, or with an empty string when no name is
            // found.
            if (!IsDrawable && _remainTime != null)
            {
                var localizedName = GetLocalizedName();
                _localizedString.Arguments = new object[] { localizedName ?? "" };
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_localizedString.GetLocalizedString()));
            }

            string GetLocalizedName()
            {
                return target?.Type switch
                {
                    IDrawable.DrawableType.Creature => Encyclopedia.GetEncyclopediaInfo(targetID)?.LocalizedName,
                    IDrawable.DrawableType.Cat => CatDataManager.GetCatDataAsset(targetID)?.Name,
                    _ => string.Empty
                };
            }
        }
    }
}
