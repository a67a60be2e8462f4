namespace TalviNex.UI.Core.UVMP.Shared.FancyScrollView
{
    /// <summary>
    /// The parent of the cells of a scrolling list; cells reach it through their context.
    /// </summary>
    public interface IFancyScrollPresenter : IPresenter
    {
    }
}
