// Stand-in for FancyScrollView.ScrollDirection and FancyScrollView.MovementType (FancyScrollView): scroll axis and bounds behaviour.
namespace FancyScrollView
{
    public enum ScrollDirection { Vertical, Horizontal }

    public enum MovementType { Unrestricted, Elastic, Clamped }
}
