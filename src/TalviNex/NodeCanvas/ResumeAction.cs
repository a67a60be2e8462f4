/*
 * Lifts pauses for the selected PauseType flags through PauseController.Resume. It builds the same
 * caller description as the pause action: graph name with an "FSM" suffix and parent unique ID,
 * plus a "scene / object" label for the agent.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System;
using System.Linq;
using TalviNex.Core;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Time")]
    [Description("막혀있는 게임 시간, 유니티 시간, 인풋을 해제할 때 사용하는 액션 태스크입니다.")]
    public class ResumeAction : ActionTask
    {
        public BBParameter<PauseType> ResumeType;

        protected override string info
        {
            get
            {
                PauseType pType = ResumeType.value;
                if (ResumeType.value == TalviNex.PauseType.None)
                {
                    return "해제할 타입을 설정해주세요.";
                }

                string pTypeStr = string.Empty;
                // Each enum member fully contained in the selection is listed with a trailing ",
                // ", which is cut off below.
                foreach (PauseType type in Enum.GetValues(typeof(PauseType)).Cast<PauseType>())
                {
                    if(pType.HasFlag(type))
                        pTypeStr += $"{type}, ";
                }

                // Trimming at the last comma drops the final separator before the resume wording
                // is appended.
                pTypeStr = pTypeStr.Substring(0, pTypeStr.LastIndexOf(','));
                pTypeStr += "중지를 해제합니다.";
                return pTypeStr;
            }
        }

        protected override void OnExecute()
        {
            var uniqueID = UniqueIDManager.GetUniqueIDFromParent(agent.gameObject.transform);
            // FSMName 및 Root 이름 변수 설정
            string FSMName = "Unknown";
            var rootName = $"{agent.gameObject.scene.name} / {agent.gameObject.name}";
            
            // A non-Graph owner leaves "Unknown", which the suffix check turns into "UnknownFSM".
            if (ownerSystem is Graph fsm)
            {
                FSMName = fsm.name;
            }

            if(!FSMName.EndsWith("FSM"))
                FSMName += "FSM";

            //만약 고유 ID값이 null이 아니면, FSMName에 UID를 추가함
            if (!string.IsNullOrWhiteSpace(uniqueID))
            {
                // For example, a graph named Gate already ending in FSM, as "GateFSM" with ID 3,
                // is reported as "GateFSM(3)".
                FSMName = FSMName + $"({uniqueID})";
            }
            
            // The resume request carries the same style of caller description as the pause
            // request.
            PauseController.Resume(ResumeType.value, new PauseResumeExecuteInfo(FSMName, rootName));
            EndAction();
        }
    }
}
