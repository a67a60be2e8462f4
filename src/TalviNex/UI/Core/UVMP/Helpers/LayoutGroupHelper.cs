/*
 * Forces one layout group to lay out its children immediately. It computes horizontal then
 * vertical inputs before applying positions, the same order Unity's layout rebuild uses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Helpers
{
    public static class LayoutGroupHelper
    {
        public static void RefreshLayout(this LayoutGroup self)
        {
            self.CalculateLayoutInputHorizontal();
            self.CalculateLayoutInputVertical();
            self.SetLayoutHorizontal();
            self.SetLayoutVertical();
        }
    }
}
