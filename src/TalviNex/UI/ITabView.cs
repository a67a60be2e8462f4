/*
 * Tab view contract, set up from ITabData and notified on select and deselect.
 */
namespace TalviNex.UI
{
    public interface ITabView
    {
        void SetUp(ITabData data);
        
        void OnSelect();
        void OnDeselect();
    }
}
