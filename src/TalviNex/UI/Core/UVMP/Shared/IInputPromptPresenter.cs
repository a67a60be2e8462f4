using UnityEngine.Localization;

namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// An input prompt: the icon of an input with a label of what it does.
    /// </summary>
    public interface IInputPromptPresenter : IPresenter
    {
        LocalizedString LabelString { get; set; }

        void Refresh();
    }
}
