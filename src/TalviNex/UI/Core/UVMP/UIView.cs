/*
 * Base for view components that gives them a cached RectTransform.
 */
using UnityEngine;

namespace TalviNex.UI.Core.UVMP
{
    public class UIView : MonoBehaviour, IView
    {
        protected const string FOLDOUT_GROUP_CHILD_VIEWS = "child-views";
        protected const string FOLDOUT_GROUP_OPTIONS = "options";

        private RectTransform _rectTransform;
        public RectTransform RectTransform
        {
            get
            {
                // Caches the transform on first use. On a GameObject without a RectTransform the
                // cast yields null, and the lookup repeats on each access.
                if (!_rectTransform) _rectTransform = transform as RectTransform;
                return _rectTransform;
            }
        }
    }
}
