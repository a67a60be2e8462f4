namespace TalviNex.MailSystem
{
    /// <summary>
    /// 메일로 전달한 모든 실질적인 보상을 수령하였는지 판별하기 위한 인터페이스
    /// </summary>
    public interface IReceivable
    {
        /// <summary>
        /// Returns true only when every reward in the mail has now been received.
        /// </summary>
        bool Receive();
    }
}
