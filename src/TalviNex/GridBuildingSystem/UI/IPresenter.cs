namespace TalviNex.GridBuildingSystem.UI
{
    /// <summary>
    /// What a view of the grid building catalog shows; an IView reaches its presenter through it.
    /// </summary>
    public interface IPresenter
    {
    }
}
