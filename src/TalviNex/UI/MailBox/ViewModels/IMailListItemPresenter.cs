/*
 * Declares what a mail list cell exposes: the index and source-list flag of the mail it shows,
 * which are set before the cell is filled from a mail model and its asset.
 */
using TalviNex.MailSystem;
using TalviNex.MailSystem.ModelSchema;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;

namespace TalviNex.UI.MailBox.ViewModels
{
    /// <summary>
    /// mail list element presenter
    /// </summary>
    public interface IMailListItemPresenter : IFancyItemPresenter,
                                              IPresenter

    {
        int DataIndex { get; set; }
        bool IsMigration { get; set; }

        void UpdateFromModel(IMailModelSchema model, MailAsset resourceAsset);

    }
}
