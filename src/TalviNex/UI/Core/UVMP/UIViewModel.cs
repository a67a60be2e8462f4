/*
 * Base view models tie binding to the component lifecycle: BindViews runs on every enable and
 * UnbindViews on every disable. Subclasses should therefore make the two mirror each other. The
 * generic variant also fills its view reference automatically, both on inspector edits and on
 * Awake.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP
{
    public abstract class UIViewModel : MonoBehaviour
    {
        public const string BOX_GROUP_MODEL_VARIABLES = "model-variables";
        public const string BOX_GROUP_PARAMETERS = "inspector-params";
        public const string BOX_GROUP_EVENTS = "inspector-params/events";
        public const string BOX_GROUP_BINDED_TARGETS = "binded-targets";

        protected abstract void BindViews();
        protected abstract void UnbindViews();

        protected virtual void OnEnable()
        {
            BindViews();
        }

        protected virtual void OnDisable()
        {
            UnbindViews();
        }
    }

    public abstract class UIViewModel<TView> : UIViewModel
        where TView : Component
    {
        /// <summary>
        /// Serialized through the backing field, so an inspector assignment persists. Only this
        /// class can replace it.
        /// </summary>
        [field: LabelAttribute("바인딩 대상")]
        [field: SerializeField]
        protected TView _view { get; private set; }

        private RectTransform _rectTransform;
        public RectTransform RectTransform
        {
            get
            {
                // Returns null while no view is bound, and caches the view's transform once one is
                // found.
                if (!_view) return null;
                if (!_rectTransform) _rectTransform = _view.transform as RectTransform;
                return _rectTransform;
            }
        }

        /// <summary>
        /// Overrides of OnValidate or Awake must call the base method, or the automatic binding is
        /// skipped.
        /// </summary>
        protected virtual void OnValidate()
        {
            EnsureTargetViewBinded();
        }

        void EnsureTargetViewBinded()
        {
            if (!_view)
            {
                // Searches this GameObject and its descendants, including inactive ones, and takes
                // the first match. An already assigned view is never replaced.
                _view = GetComponentInChildren<TView>(true);

                if (!_view)
                {
                    Debug.LogError($"[{GetType().Name}] 직접 대응되는 뷰를 찾지 못했습니다.", gameObject);
                }
            }
        }

        protected virtual void Awake()
        {
            EnsureTargetViewBinded();
        }
    }
}
