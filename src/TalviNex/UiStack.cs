namespace TalviNex
{
    public interface IUiStackHandler
    {
        /// <summary>
        /// 스택이 비었으면 참 값
        /// </summary>
        bool IsEmpty();
        
        /// <summary>
        /// 스택 가장 위에 있는 UI를 제거
        /// </summary>
        IRetractableUI Pop();
        
        /// <summary>
        /// 스택 가장 위에 있는 UI 반환
        /// </summary>
        IRetractableUI Peek();
        
        /// <summary>
        /// ui가 스택에 있는지 확인
        /// </summary>
        bool Has(IRetractableUI ui);
        
        /// <summary>
        /// ui가 스택에 있으면 스택 가장 위로 쌓고, 없으면 쌓음
        /// </summary>
        void NotifyOpen(IRetractableUI ui);

        /// <summary>
        /// ui가 스택에 있을 때만 스택에서 제거
        /// </summary>
        void NotifyClose(IRetractableUI ui);
    }

    /// <summary>
    /// A stack where opening a panel already in it moves it to the top instead of pushing a
    /// duplicate.
    /// </summary>
    public sealed class UiStack : IUiStackHandler
    {
        ReArrangableStack<IRetractableUI> _uiStack = new ReArrangableStack<IRetractableUI>();

        public bool IsEmpty() => _uiStack.IsEmpty();

        public IRetractableUI Pop() => _uiStack.Pop();

        public IRetractableUI Peek() => _uiStack.Peek();

        public bool Has(IRetractableUI ui) => _uiStack.Contain(ui);

        public void NotifyOpen(IRetractableUI ui)
        {
            _uiStack.Push(ui, true);
        }

        /// <summary>
        /// Only removes ui if present, so closing an unstacked panel does nothing.
        /// </summary>
        public void NotifyClose(IRetractableUI ui)
        {
            _uiStack.Remove(ui);
        }
    }
}
