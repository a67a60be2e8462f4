/*
 * When triggered, this action gets the StatsAndAchievementManager through Manager.TryGet and adds
 * the serialized delta to the float stat whose ID is set in the inspector. If no such manager is
 * registered, it does nothing.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using NaughtyAttributes;
using TalviNex.StatsAndAchievement;
using UnityEngine;

namespace TalviNex
{
    public class AdjustUserFloatStatAction : ActionBase
    {
        [SerializeField]
        [Label("통계 데이터 ID")]
        private string _statID = default;
        
        [SerializeField]
        [Label("변화량")]
        private float _deltaValue = default;
        
        public override void Execute(GameObject instigator = null)
        {
            //StatsAndAchievementManager를 찾고 없다면 return
            if (!Manager.TryGet(out StatsAndAchievementManager statsManager))
                return;
            
            statsManager.AdjustFloatStat(_statID, _deltaValue);
        }
    }
}
