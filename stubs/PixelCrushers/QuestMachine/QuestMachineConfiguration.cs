// Stand-in for PixelCrushers.QuestMachine.QuestMachineConfiguration (Quest Machine): the scene component holding quest assets and UIs; polls Lua conditions each frame.
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.QuestMachine
{
    public class QuestMachineConfiguration : MonoBehaviour
    {
        public static QuestMachineConfiguration instance { get; private set; }

        public List<Quest> questAssets = new List<Quest>();
        public IQuestHUD questHUD { get; set; }

        protected virtual void Awake()
        {
            if (instance == null) instance = this;
            foreach (var quest in questAssets) QuestMachine.RegisterQuestAsset(quest);
        }

        protected virtual void OnDestroy()
        {
            if (instance == this) instance = null;
        }

        void Update() => QuestCondition.CheckAll();
    }
}
