namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// What a view model shows to the rest of the UI; the base of every presenter contract.
    /// </summary>
    public interface IPresenter
    {
    }
}
