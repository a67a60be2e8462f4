using Luna.Support;

namespace TalviNex
{
    /// <summary>
    /// Post 관련 로직을 담당하는 Lua 함수들.
    /// </summary>
    public static class PostLuaFunctions
    {
        /// <summary>
        /// 주어진 Quest가 현재 Post 되어 있는 지 확인합니다.
        /// </summary>
        /// <param name="questID">Quest ID</param>
        [LuaMethod]
        public static bool CheckQuestIsPosted(string questID)
        {
            // Goes through the NoticeBoardDataManager singleton, so its Instance must already
            // exist when dialogue runs this.
            return NoticeBoardDataManager.Instance.CheckQuestIsPosted(questID);
        }
    }
}
