/*
 * Layout controller that sets this RectTransform's height to another object's height plus a fixed
 * padding, clamped between a minimum and a maximum. ContentSizeFitTarget calls SetDirty when the
 * target resizes, and the resulting layout rebuild runs SetLayoutVertical.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex.UI
{
    [ExecuteAlways]
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitterFromTarget : UIBehaviour, ILayoutController, ILayoutSelfController
    {
        [SerializeField] private ContentSizeFitTarget _target;
        [SerializeField] private float _minHeight;
        [SerializeField] private float _maxHeight;
        [SerializeField] private float _fixedPadding;
        /// <summary>
        /// Marks the height as driven by this component so it cannot be edited by hand, and is
        /// cleared when the component is disabled.
        /// </summary>
        private DrivenRectTransformTracker _tracker = default;
        
        private RectTransform RectTransform => transform as RectTransform;

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            _tracker.Clear();
            // Queues a rebuild so the height is no longer held once this component stops driving
            // it.
            LayoutRebuilder.MarkLayoutForRebuild(RectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            SetDirty();
        }

        void ILayoutController.SetLayoutHorizontal()
        {
            _tracker.Clear();
        }

        void ILayoutController.SetLayoutVertical()
        {
            // Registers height as driven, then forces the target's layout first so its sizeDelta
            // is current before it is read.
            _tracker.Add(this, RectTransform, DrivenTransformProperties.SizeDeltaY);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_target.RectTransform);
            
            float height = _target.RectTransform.sizeDelta.y + _fixedPadding;
            // For example, a target height of 120 with padding 20 gives 140, which a maximum of
            // 100 clamps to 100.
            height = Mathf.Clamp(height, _minHeight, _maxHeight);
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
        
        public void SetDirty()
        {
            // Disabled or inactive fitters skip the rebuild request.
            if(!IsActive())
                return;
            
            LayoutRebuilder.MarkLayoutForRebuild(RectTransform);
        }

        
    }
}
