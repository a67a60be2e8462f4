/*
 * Sits on the measured content and marks the linked ContentSizeFitterFromTarget dirty whenever
 * this RectTransform's size changes. ExecuteAlways makes this happen in the editor too.
 */
using UnityEngine;

namespace TalviNex.UI
{
    [ExecuteAlways]
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitTarget : UnityEngine.EventSystems.UIBehaviour
    {
        [SerializeField] private ContentSizeFitterFromTarget _fitter;
        public UnityEngine.RectTransform RectTransform => transform as RectTransform;
        
        protected override void OnRectTransformDimensionsChange()
        {
            _fitter.SetDirty();
        }
    }
}
