/*
 * Pauses the selected PauseType flags through PauseController, passing a PauseResumeExecuteInfo
 * that identifies the caller. The caller is named by its graph, with an "FSM" suffix and the
 * unique ID found from the agent's parents, plus a "scene / object" label for the agent.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System;
using System.Linq;
using TalviNex.Core;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Time")]
    [Description("게임 시간, 유니티 시간, 인풋을 중지시키고자 할 때 사용하는 액션 태스크입니다.")]
    public class PauseAction : ActionTask
    {
        public BBParameter<PauseType> PauseType;

        protected override string info
        {
            get
            {
                PauseType pType = PauseType.value;
                if (this.PauseType.value == TalviNex.PauseType.None)
                {
                    return "중지시킬 타입을 설정해주세요.";
                }

                string pTypeStr = string.Empty;
                // Every enum member whose flags are all set in the selection is added as "Name, ";
                // the trailing separator is removed afterward.
                foreach (PauseType type in Enum.GetValues(typeof(PauseType)).Cast<PauseType>())
                {
                    if(pType.HasFlag(type))
                        pTypeStr += $"{type}, ";
                }

                // Cuts at the last comma, so "A, B, " becomes "A, B" before the suffix is added.
                pTypeStr = pTypeStr.Substring(0, pTypeStr.LastIndexOf(','));
                pTypeStr += "을 중지시킵니다.";
                return pTypeStr;
            }
        }

        protected override void OnExecute()
        {
            var uniqueID = UniqueIDManager.GetUniqueIDFromParent(agent.gameObject.transform);
            // FSMName 및 Root 이름 변수 설정
            string FSMName = "Unknown";
            var rootName = $"{agent.gameObject.scene.name} / {agent.gameObject.name}";
            
            // When the owner is not a Graph, the name stays "Unknown" and becomes "UnknownFSM"
            // after the suffix check.
            if (ownerSystem is Graph fsm)
            {
                FSMName = fsm.name;
            }

            if(!FSMName.EndsWith("FSM"))
                FSMName += "FSM";

            //만약 고유 ID값이 null이 아니면, FSMName에 UID를 추가함
            if (!string.IsNullOrWhiteSpace(uniqueID))
            {
                // For example, a graph named Door with unique ID 7 is reported as "DoorFSM(7)";
                // blank IDs add nothing.
                FSMName = FSMName + $"({uniqueID})";
            }
            
            // The mask is forwarded exactly as selected, together with the caller description
            // built above.
            PauseController.Pause(PauseType.value, new PauseResumeExecuteInfo(FSMName, rootName));
            EndAction();
        }
    }
}
