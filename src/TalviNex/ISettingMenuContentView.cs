/*
 * Contract for settings content views that refresh their display for a given index.
 */
namespace TalviNex {
    public interface ISettingMenuContentView {
        void UpdateView(int index);
    }
}
