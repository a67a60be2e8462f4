// Stand-in for FancyScrollView.FancyScrollRectContext and IFancyScrollRectContext (FancyScrollView): what scroll-rect cells need to place themselves.
using System;

namespace FancyScrollView
{
    public interface IFancyScrollRectContext
    {
        ScrollDirection ScrollDirection { get; set; }
        Func<(float top, float bottom)> CalculateScrollSize { get; set; }
    }

    public class FancyScrollRectContext : IFancyScrollRectContext
    {
        ScrollDirection IFancyScrollRectContext.ScrollDirection { get; set; }
        Func<(float top, float bottom)> IFancyScrollRectContext.CalculateScrollSize { get; set; }
    }
}
