/*
 * Plays a short there-and-back nudge on a child arrow image to draw attention to an input prompt.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components.Prompt
{
    public class InputGuideArrow : MonoBehaviour
    {
        /********************************
         *  Inspector Fields
         ********************************/
        #region Inspector Variables %INSPECTOR_VARIABLES%

        [BoxGroup("Options")] [SerializeField] private Ease            _easeType = Ease.Linear;
        [BoxGroup("Options")] [SerializeField] private float           _moveDistance = 2f;
        [BoxGroup("Options")] [SerializeField] private float           _duration = 1f;
        [BoxGroup("Options")] [SerializeField] private bool            _pixelSnap = true;
        [FoldoutAttribute("References")] [SerializeField] private Transform _childArrowImageTransform;

        #endregion



        /********************************
         *  Public Methods
         * ******************************/
        #region Public Methods %PUBLIC_METHODS%

        public void Select()
        {
            // Transform.up is a world-space direction, used here as a local target position. With
            // the defaults the arrow moves 2 units along it over 1 second, and the second, yoyo
            // loop plays it back to where it started, 2 seconds in all.
            var axis = _childArrowImageTransform.up;
            _childArrowImageTransform.DOLocalMove(axis * _moveDistance, _duration, _pixelSnap).SetEase(_easeType).SetLoops(2, LoopType.Yoyo);
        }

        #endregion
    }
}
