namespace TalviNex
{
    /// <summary>
    /// Carries only the character name the request page needs.
    /// </summary>
    public class IndividualNPCQuestPageUIData : IUIData
    {
        #region Fields

        public string NpcName;

        #endregion

        #region Constructors

        /// <summary>
        /// 해당 UIData 를 참조하는 UI 는 NPC 의 이름을 필요로 해서 인자는 NPC 이름으로 입력해 주세요.
        /// </summary>
        /// <param name="npcName"></param>
        public IndividualNPCQuestPageUIData(string npcName)
        {
            NpcName = npcName;
        }

        #endregion
    }
}
