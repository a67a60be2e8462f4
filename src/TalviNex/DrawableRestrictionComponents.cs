/*
 * Gates whether a Drawable can be interacted with by adding a predicate to its Interactable's
 * IsCanInteract while the component is enabled. The base class fetches the Interactable in Awake,
 * which runs before OnEnable subscribes. Each one-time variant refuses once a drawing of this
 * object has completed, which it learns from the completion-finish event. It also refuses when the
 * target is at its encyclopedia or cat unlock limit, and each evaluation shows or hides an
 * _undrawable marker.
 */
using UnityEngine;
using TalviNex.Interaction;
using TalviNex.Cat;
using UnityEngine.Localization;
using NaughtyAttributes;

namespace TalviNex
{
    [RequireComponent(typeof(Interactable))]
    public abstract class DrawingRestriction : MonoBehaviour
    {
        protected Interactable _interactable;
        protected void Awake()
        {
            _interactable = GetComponent<Interactable>();
        }

        /// <summary>
        /// Returns false to block interaction; the subclasses also use it to refresh their marker
        /// objects.
        /// </summary>
        protected abstract bool CanDrawing(Interactor interactor);
        protected virtual void OnEnable()
        {
            _interactable.IsCanInteract += CanDrawing;
        }
        protected virtual void OnDisable()
        {
            _interactable.IsCanInteract -= CanDrawing;
        }
    }

    [RequireComponent(typeof(Drawable))]
    public class RestrictDrawingOneTime : DrawingRestriction
    {
        [SerializeField] private bool _restrictIfReachedMaxDrawingCount;
        [SerializeField] private GameObject _undrawable;

        private bool _isAlreadyDrawing;
        public event System.Action<bool> OnDrawn;

        protected override void OnEnable()
        {
            base.OnEnable();
            ((Drawable)_interactable).DrawingCompleteFinishEvent += DrawingSuccess;
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            ((Drawable)_interactable).DrawingCompleteFinishEvent -= DrawingSuccess;
        }

        protected override bool CanDrawing(Interactor interactor)
        {
            // With the limit option on, a creature whose UnlockCount has reached MaxUnlockCount is
            // refused with the marker hidden; ids without CreatureInfo fall through to the
            // one-time check.
            if (_restrictIfReachedMaxDrawingCount)
            {
                var info = Encyclopedia.GetEncyclopediaInfo(((IDrawable)_interactable).ID);
                if (info is CreatureInfo creatureInfo &&
                    creatureInfo.UnlockCount >= creatureInfo.MaxUnlockCount)
                {
                    _undrawable.SetActive(false);
                    return false;
                }
            }
            
            // The marker is visible exactly when this object was already drawn, matching the
            // refusal.
            _undrawable.SetActive(_isAlreadyDrawing);
            return !_isAlreadyDrawing;
        }

        private void DrawingSuccess(string targetID)
        {
            Draw();
        }

        public void Draw()
        {
            _isAlreadyDrawing = true;
            OnDrawn?.Invoke(_isAlreadyDrawing);
        }

        /// <summary>
        /// Only clears the flag and raises no OnDrawn event. Unity also calls a method named Reset
        /// in the editor when the component is added or reset.
        /// </summary>
        public void Reset()
        {
            _isAlreadyDrawing = false;
        }
    }

    [RequireComponent(typeof(Drawable))]
    public class RestrictCatDrawingOneTime : DrawingRestriction
    {
        [SerializeField]
        [GlobalVariableSelector(GlobalVariableData.Type.Boolean, true)]
        [Label("고양이 상호작용 가능 여부")]
        private int _unlockedCatDrawing;
        
        [SerializeField] private bool _restrictIfReachedMaxDrawingCount;
        [SerializeField] private GameObject _undrawable;
        [SerializeField] private GameObject _undrawableMark;
        [SerializeField] private Transform _pointArrowTransform;

        private bool _isAlreadyDrawing;
        public event System.Action<bool> OnDrawn;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Places the mark at the arrow's local position each time the component is enabled.
            _undrawableMark.transform.localPosition = _pointArrowTransform.localPosition;
            ((Drawable)_interactable).DrawingCompleteFinishEvent += DrawingSuccess;
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            ((Drawable)_interactable).DrawingCompleteFinishEvent -= DrawingSuccess;
        }

        protected override bool CanDrawing(Interactor interactor)
        {
            // The serialized int picks a boolean global variable; while that variable is false,
            // every cat is refused with the marker hidden.
            if (!GlobalVariable.Get<bool>(_unlockedCatDrawing))
            {
                _undrawable.SetActive(false);
                return false;
            }
            if (_restrictIfReachedMaxDrawingCount)
            {
                // Cats without an entry in the dynamic data are not refused by the limit option.
                if (CatDataManager.DynamicCatDataDictionary.TryGetValue(((IDrawable)_interactable).ID, out var data) && data.IsUnlocked)
                {
                    _undrawable.SetActive(false);
                    return false;
                }
            }
            
            _undrawable.SetActive(_isAlreadyDrawing);
            return !_isAlreadyDrawing;
        }

        private void DrawingSuccess(string targetID)
        {
            Draw();
        }

        public void Draw()
        {
            _isAlreadyDrawing = true;
            OnDrawn?.Invoke(_isAlreadyDrawing);
        }

        public void Reset()
        {
            _isAlreadyDrawing = false;
        }
    }
}
