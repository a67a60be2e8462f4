/*
 * Action that writes one gather/collect log record through LogManager. The record combines the
 * item definition and count from the blackboard with the agent's identity, main scene name and
 * rarity. OnInit reports a setup message when inputs are missing, and OnExecute checks again and
 * fails instead of writing.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;
using TalviNex.Creature;
using static TalviNex.Tool;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/DataAnalytics")]
    public class WriteLog_GatherCollect : ActionTask
    {
        public BBParameter<Opsive.UltimateInventorySystem.Core.ItemDefinition> ItemID;
        public BBParameter<int> ItemCount;

        protected override string info => "채집/획득과 관련된 로그를 작성합니다.";

        protected override string OnInit()
        {
            if (IsNoneOrNull())
            {
                return "하나 이상의 변수가 설정되지 않았습니다. 확인이 필요합니다.";
            }

            return null;
        }

        private bool IsNoneOrNull()
        {
            // A count of zero is treated as missing, so collecting zero items is never logged.
            return ItemCount.isNoneOrNull || ItemCount.value == 0 || ItemID.isNoneOrNull;
        }

        protected override void OnExecute()
        {
            if (IsNoneOrNull())
            {
                Debug.LogError("[WriteLog_GatherCollect] 로그로 입력할 아이템 정보가 입력되지 않았습니다.", agent.gameObject);
                EndAction(false);
                return;
            }

            EntityKindIdentifier entity = agent.GetComponent<EntityKindIdentifier>();
            // Without an EntityKindIdentifier, the agent's name stands in for the ID and the
            // rarity falls back to Basic.
            string id = entity != null ? entity.ID : agent.name;
            string name = agent.name;
            string sceneName = GameLevel.GetMainSceneName(agent.gameObject.scene.name);
            EntityRarityType rarityType = entity != null ? entity.RarityType : EntityRarityType.Basic;

            LogManager.Write(new Log_GatherCollect(id, name, sceneName, ItemID.value.name, ItemCount.value, rarityType.ToString()));
            EndAction();
        }
    }
}
