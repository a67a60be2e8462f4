namespace TalviNex.UI.Core.UVMP.Components
{
    /// <summary>
    /// Per-item view model. The container calls OnItemAdded, then ClearContent, then SetContent on
    /// add, and ClearContent, then OnItemRemoved on removal.
    /// </summary>
    public abstract class ListContainerItemUIViewModel<TItemModel> : UIViewModel
        where TItemModel : class
    {
        /// <summary>
        /// 리스트 컨테이너의 아이템으로 인스턴싱 된 직후에 호출됩니다.
        /// </summary>
        public virtual void OnItemAdded() { }
        /// <summary>
        /// SetContent() 시에 호출됩니다.
        /// </summary>
        public abstract void ClearContent();
        /// <summary>
        /// ListContainerUIViewModel<TItem> 의 Models에 해당 하는 Model 시에 호출됩니다.
        /// </summary>
        public abstract void SetContent(TItemModel itemModel);
        /// <summary>
        /// 리스트 컨테이너에서 아이템이 제거될 때 호출됩니다.
        /// </summary>
        public virtual void OnItemRemoved() { }
    }

}
