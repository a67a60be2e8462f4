namespace TalviNex.UI.Core.UVMP
{
    /// <summary>
    /// Marks a view of the UVMP UI (what a view model binds to).
    /// </summary>
    public interface IView
    {
    }
}
