/*
 * Contract for one cell of the key binding group list: a read-write data index and a refresh from
 * a KeyBindingGroup.
 */
namespace TalviNex.UI.InputSettings.ViewModels
{
    using Core.UVMP.Shared;
    using Core.UVMP.Shared.FancyScrollView;
    using Input.KeyBinding;

    public interface IKeyBindingGroupListItemPresenter : IFancyItemPresenter, IPresenter
    {
        int DataIndex { set; get; }
        
        void UpdateFromModel(KeyBindingGroup model);
    }
}
