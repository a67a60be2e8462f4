/*
 * Looks up a spot by number. It reads an int from its input parameter, passes it unchanged to
 * GetSpotOfInputIndex on the bound SpotSelector, and stores the returned SelectableSpot in the
 * output parameter. The action then succeeds. If anything throws, the output is left untouched and
 * the action fails after logging.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/SpotSelector")]
    [ParadoxNotion.Design.Name("[GEF] GetSpotOfInputIndex($int) (SpotSelector)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] SpotSelector의 메서드 GetSpotOfInputIndex을(를) 호출합니다.\n(TalviNex.SpotSelector)")]
    public class GEF_TalviNex_SpotSelector_GetSpotOfInputIndex_int : global::NodeCanvas.Framework.ActionTask<TalviNex.SpotSelector>
    {
        /// <summary>
        /// Index input; no range check happens on this side, so any int, including a negative one,
        /// goes straight to the agent.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [ParadoxNotion.Design.Name("(▼) index", 0)]
        [Tooltip("'int' 타입의 인자입니다.")]
        public global::NodeCanvas.Framework.BBParameter<int> Arg_index;
        /// <summary>
        /// Output slot for the found spot; a null result is stored as is, and the action still
        /// succeeds.
        /// </summary>
        [ParadoxNotion.Design.Name("(▲) 반환 값", 0)]
        [Tooltip("('SelectableSpot' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public global::NodeCanvas.Framework.BBParameter<TalviNex.SelectableSpot> ReturnTarget;

        protected override string info
        {
            get { return agentInfo + " → GetSpotOfInputIndex(" + Arg_index + ") → " + ReturnTarget; }
        }

        protected override void OnExecute()
        {
            try
            {
                // For example, if Arg_index holds 2, then 2 is read here and passed unchanged as
                // index to the call below.
                int __index = Arg_index.value;
                System.Func<int, TalviNex.SelectableSpot> __method = (index) =>
                {
                    return agent.GetSpotOfInputIndex(index);
                };
                TalviNex.SelectableSpot __result = __method(__index);
                // Assigned only after the lookup returns, so other nodes reading this variable see
                // either the new spot or, if the call failed, the old one.
                this.ReturnTarget.value = __result;
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : " + "GetSpotOfInputIndex($int)" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
