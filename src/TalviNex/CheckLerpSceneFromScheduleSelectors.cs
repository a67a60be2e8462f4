/*
 * Reports whether any schedule selector's last lerp position is in the given scene, and writes the
 * matching NPC names into ResultNPC on every check; when NPCName is set, the result is true only
 * if that NPC is among the matches.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex
{
    [Category("✫ TalviNex")]
    [Description("NPC의 LerpPosition 위치가 입력된 Scene과 일치하는지 체크합니다. NPC Name을 입력하지 않을 경우 전체 NPC를 검사합니다. 한 개 이상 일치할 경우 True를 반환합니다.")]
    public class CheckLerpSceneFromScheduleSelectors : ConditionTask
    {
        public BBParameter<string> NPCName;
        
        [ParadoxNotion.Design.RequiredField]
        public BBParameter<string> SceneName;
        
        [ParadoxNotion.Design.RequiredField]
        public BBParameter<PositionLerpExecuter[]> ScheduleSelectors;
        
        public BBParameter<List<string>> ResultNPC;

        protected override bool OnCheck()
        {
            List<string> resultNPC = new();
            
            foreach (PositionLerpExecuter executer in ScheduleSelectors.value)
            {
                if (executer.LastPosition.SceneName == SceneName.value)
                {
                    // The suffix is removed wherever it occurs in the name, so
                    // "Npc01_ScheduleSelector" is stored as "Npc01".
                    resultNPC.Add(executer.name.Replace("_ScheduleSelector", ""));
                }
            }
            
            ResultNPC.SetValue(resultNPC);
            
            if (!string.IsNullOrEmpty(NPCName.value))
            { 
                return resultNPC.Contains(NPCName.value);
            }
            // With no NPCName, an empty selector array or no match gives false.
            return resultNPC.Count > 0;
        }
    }
}
