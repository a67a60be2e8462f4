using System.Collections.Generic;

namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// A list shown from a list of models, one item each.
    /// </summary>
    public interface IListContainerPresenter<TItemModel> : IPresenter
    {
        void SetData(IEnumerable<TItemModel> data);
        void AddData(IEnumerable<TItemModel> data);
        int GetItemAmount();
        void UnloadData();
    }
}
