/*
 * Lets a view expose the presenter it reports to, with the presenter type covariant.
 */
namespace TalviNex.GridBuildingSystem.UI
{
    public interface IView<out T> where T : IPresenter
    {
        T Presenter { get; }
    }
}
