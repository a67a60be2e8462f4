using System.Collections.Generic;

namespace TalviNex.SaveMigrations
{
    /// <summary>
    /// 게임 정지 조건이 쌓이는 문제 해결
    /// 3.10.3 업데이트 관련 처리
    /// - 입력, 게임 시간, 유니티 시간 일시정지 스택을 초기화
    /// </summary>
    public class _3_10_3_0_b_TemporaryGamePause : MigrationScript
    {
        public override string Version => "3.10.3.0-b";

        protected override void OnMigrate()
        {
            // Each pause stack is replaced by an empty list whatever it held, which drops every
            // pause entry left in the save.
            Replace<List<string>>("System_Pause_Input_Stack", (list)=>new List<string>());
            
            Replace<List<string>>("System_Pause_GameTime_Stack", (list)=>new List<string>());

            Replace<List<string>>("System_Pause_UnityTime_Stack", (list)=>new List<string>());
        }
    }
}
