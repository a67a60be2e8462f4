/*
 * The int counterpart of the float stat action: it gets the StatsAndAchievementManager through
 * Manager.TryGet and adds the integer delta to the stat with the serialized ID. If no manager is
 * found, it does nothing.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using NaughtyAttributes;
using TalviNex.StatsAndAchievement;
using UnityEngine;

namespace TalviNex
{
    public class AdjustUserIntStatAction : ActionBase
    {
        [SerializeField, Label("통계 데이터 ID")]
        private string _statID = default;
        
        [SerializeField, Label("변화량")]
        private int _deltaValue = default;

        public override void Execute(GameObject instigator = null)
        {
            //StatsAndAchievementManager를 찾고 없다면 return
            if (!Manager.TryGet(out StatsAndAchievementManager statsManager))
                return;
            
            statsManager.AdjustIntStat(_statID, _deltaValue);
        }
    }
}
