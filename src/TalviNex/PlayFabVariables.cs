namespace TalviNex
{
    /// <summary>
    /// Retry settings. Each delay is the wait between attempts, in milliseconds.
    /// </summary>
    public static class PlayFabVariables
    {
        #region Retry 실행 관련 상수
        public const int SEND_EVENT_MAX_ATTEMPTS = 3; // 이벤트 전송 Retry 횟수
        /// <summary>
        /// Applies to every chunk and to the report. With 3 attempts, one failing chunk can wait up
        /// to 60 s in total.
        /// </summary>
        public const int SEND_EVENT_DELAY_MS = 30000; // 이벤트 전송 Retry 딜레이

        public const int LOGIN_MAX_ATTEMPTS = 3;// 로그인을 처음 시도할 때, 실패시 Retry 횟수
        public const int LOGIN_DELAY_MS = 5000;// 로그인을 처음 시도할 때, 실패시 Retry 시간

        public const int GET_ENTITY_TOKEN_MAX_ATTEMPTS = 3; // 엔티티 토큰 득하기 실패시 Retry 횟수
        public const int GET_ENTITY_TOKEN_DELAY_MS = 5000; // 엔티티 토큰 득하기 실패시 Retry 시간
        #endregion
    }
}
