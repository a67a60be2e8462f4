// Stand-in for UnityEngine.UI.LayoutRebuilder (uGUI): a rebuild runs the layout elements' and controllers' callbacks under the rect (no geometry is computed here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            var components = layoutRoot.GetComponentsInChildren<Component>();
            foreach (var c in components) if (c is ILayoutElement e && (!(c is Behaviour b) || b.isActiveAndEnabled)) e.CalculateLayoutInputHorizontal();
            foreach (var c in components) if (c is ILayoutController l && (!(c is Behaviour b) || b.isActiveAndEnabled)) l.SetLayoutHorizontal();
            foreach (var c in components) if (c is ILayoutElement e && (!(c is Behaviour b) || b.isActiveAndEnabled)) e.CalculateLayoutInputVertical();
            foreach (var c in components) if (c is ILayoutController l && (!(c is Behaviour b) || b.isActiveAndEnabled)) l.SetLayoutVertical();
        }

        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
