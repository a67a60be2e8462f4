using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;

namespace TalviNex.UI.MailBox.ViewModels
{
    public interface IMailListPresenter : IFancyScrollPresenter
    {
        void OnCellUpdate(IMailListItemPresenter childPresenter);
        /// <summary>
        /// Discard at next refresh
        /// </summary>
        /// <param name="dataIndex"></param>
        /// <param name="isMigration"></param>
        void QueueDiscardMail(int dataIndex, bool isMigration);
    }
}
