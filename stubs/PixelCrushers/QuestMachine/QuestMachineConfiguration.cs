// Stand-in for PixelCrushers.QuestMachine.QuestMachineConfiguration (Quest Machine): the scene component registering its quest databases, holding the quest HUD; polls Lua conditions each frame.
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.QuestMachine
{
    public class QuestMachineConfiguration : MonoBehaviour
    {
        public static QuestMachineConfiguration instance { get; private set; }

        public List<QuestDatabase> questDatabases = new List<QuestDatabase>();
        public IQuestHUD questHUD { get; set; }

        protected virtual void Awake()
        {
            if (instance == null) instance = this;
            foreach (var database in questDatabases)
                if (database != null) foreach (var quest in database.questAssets) QuestMachine.RegisterQuestAsset(quest);
        }

        protected virtual void OnDestroy()
        {
            if (instance == this) instance = null;
        }

        void Update() => QuestCondition.CheckAll();
    }
}
