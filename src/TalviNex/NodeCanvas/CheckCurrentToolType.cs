/*
 * Condition task on a ToolController that succeeds when the agent's current tool type is one of a
 * configured list. OnInit validates that list once, and the info text lists each entry for the
 * graph editor.
 */
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;
using static TalviNex.Tool;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Tool")]
    [Description("플레이어가 해당하는 도구를 사용하고 있는지 검사합니다.")]
    public class CheckCurrentToolType : ConditionTask<ToolController>
    {
        public BBParameter<List<Type>> CheckType;

        protected override string info
        {
            get
            {
                // An empty or unassigned list falls back to a plain label.
                if (CheckType == null || CheckType.value == null || CheckType.value.Count == 0)
                    return "CheckCurrentToolType";

                string info = "사용 중인 도구가 다음 타입 중의 하나인지 검사합니다.";

                foreach (Type t in CheckType.value)
                {
                    info += $"\n<b><size=6>{t.ToString()}</size></b>";
                }

                return info;
            }
        }

        /// <summary>
        /// A non-null string is reported by NodeCanvas as an initialization error. Returning null
        /// means the list is usable.
        /// </summary>
        protected override string OnInit()
        {
            if (CheckType == null || CheckType.value == null || CheckType.value.Count == 0)
                return "검사할 도구 타입이 명시되지 않았습니다!";

            // Distinct collapses repeats, so for example [A, B, A] gives 2 ≠ 3 and is rejected.
            if (CheckType.value.Distinct().Count() != CheckType.value.Count)
                return "중복된 툴 타입이 명시되었습니다!";

            return null;
        }

        protected override bool OnCheck()
        {
            return CheckType.value.Contains(agent.CurrentToolType);
        }
    }
}
