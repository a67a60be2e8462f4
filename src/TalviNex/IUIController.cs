namespace TalviNex
{
    /// <summary>
    /// UI 관련 Controller는 이 인터페이스를 구현해서 <see cref="UISystem"/>에 등록합니다.
    /// </summary>
    public interface IUIController
    {
        /// <summary>
        /// Open's data defaults to null, so implementations must accept a call without data. Hide
        /// and Show only pause input, and Close is what shuts the UI.
        /// </summary>
        bool IsOpened { get; }
    
        /// <summary>
        /// Controller에게 Input을 전달받는 조건이 성립되었음을 알려줍니다. 일반적으로는 UI가 활성화 되었음을 알립니다.
        /// </summary>
        /// <param name="data"></param>
        public void Open(IUIData data = null);
        /// <summary>
        /// Controller에게 Input을 받지 않아도 되는 조건임을 알려줍니다. 일반적인 UI를 닫히는 처리를 해줍니다.
        /// </summary>
        public void Close();
        
        /// <summary>
        /// Controller가 임시로 일시적인 입력을 무시할 수 있도록 잠시 대기 상태가 되는 기능입니다.
        /// UI 자체를 끄는 건 <see cref="Close"/>에서 진행해주세요.
        /// </summary>
        void Hide();
        
        /// <summary>
        /// 다시 Input을 받기 시작하는 기능입니다.
        /// </summary>
        void Show();
        
        void ReceiveExtraData(IUIData extraData);
    }
}
