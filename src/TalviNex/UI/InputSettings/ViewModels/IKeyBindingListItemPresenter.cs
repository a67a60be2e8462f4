/*
 * Contract for one key binding row: a read-write data index and a refresh from a KeyBindingInfo
 * plus an isListeningForInput flag.
 */
namespace TalviNex.UI.InputSettings.ViewModels
{
    using Core.UVMP.Shared;
    using Core.UVMP.Shared.FancyScrollView;
    using Input.KeyBinding;

    public interface IKeyBindingListItemPresenter : IFancyItemPresenter, IPresenter
    {
        void UpdateFromModel(KeyBindingInfo keyBindingInfo, bool isListeningForInput);
        int DataIndex { set; get; }
    }
}
