using GameplayIngredients.Actions;
using UnityEngine;

namespace TalviNex.Contents
{
    /// <summary>
    /// 게임 내 로그를 초기화하는 액션.
    /// </summary>
    public class ResetInGameLogsAction : ActionBase
    {
        public override void Execute(GameObject instigator = null)
        {
            // Clears only the storage named by the type argument.
            LogManager.Clear<InGameLogStorage>();
        }
    }
}
