using GameplayIngredients;
using GameplayIngredients.Logic;
using NaughtyAttributes;
using TalviNex.StatsAndAchievement;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// ID에 해당하는 도전 과제의 달성 여부를 확인한 후에 해당 내역에 따라 Callable Chain을 진행합니다.
    /// </summary>
    public class CheckUserAchievementAchievedLogic : LogicBase
    {
        [SerializeField]
        [Label("도전 과제 데이터 ID")]
        private string _achievementID;

        [SerializeField]
        [Label("도전 과제가 달성되었을 시")]
        private Callable[] _onAchieved;

        [SerializeField]
        [Label("도전 과제가 달성되지 않았을 시")]
        private Callable[] _onUnachieved;

        /// <summary>
        /// 해당 Logic 오브젝트에서 실행될 기능을 구현합니다.
        /// </summary>
        /// <param name="instigator">이 로직에 관련된 GameObject 이외의 GameObject</param>
        public override void Execute(GameObject instigator = null)
        {
            // Without a registered StatsAndAchievementManager, neither chain runs and nothing is
            // logged.
            if (!Manager.TryGet(out StatsAndAchievementManager statsAndAchievementManager))
            {
                return;
            }

            // IsAchieved returns a nullable bool; null means the ID matched no achievement.
            var isAchieved = statsAndAchievementManager.IsAchieved(_achievementID);

            // ID에 해당하는 달성 여부 데이터를 찾았는지 확인
            if (isAchieved is null)
            {
                Debug.LogError($"아이디 {_achievementID} 에 대응하는 도전과제를 찾지 못하여 콜러블 체인을 중단합니다.");
                // An unknown ID stops the chain instead of treating it as unachieved.
                return;
            }

            // 찾은 달성 여부에 따라 Callable Chain 진행
            Callable.Call((bool)isAchieved ? _onAchieved : _onUnachieved, instigator);
        }
    }
}
