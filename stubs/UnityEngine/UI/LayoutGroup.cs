// Stand-in for UnityEngine.UI.LayoutGroup (uGUI): padding and alignment of a layout group (values; children are not arranged).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
        protected RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// Built fresh on every read here, while uGUI returns a list it fills only in
        /// CalculateLayoutInputHorizontal.
        /// </summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (var i = 0; i < transform.childCount; i++)
                    if (transform.GetChild(i) is RectTransform r && r.gameObject.activeInHierarchy && !(r.GetComponent<ILayoutIgnorer>()?.ignoreLayout ?? false)) list.Add(r);
                return list;
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => padding.horizontal;
        public virtual float preferredWidth => padding.horizontal;
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => padding.vertical;
        public virtual float preferredHeight => padding.vertical;
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
        /// <summary>
        /// Empty here; uGUI marks the layout for rebuild.
        /// </summary>
        protected void SetDirty() { }
    }
}
