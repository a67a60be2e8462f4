/*
 * Computes hours elapsed between two GameDateTime values through the static
 * TalviNex.Time.Utility.GetElapsedHour. As an agentless ActionTask, it reads both times from its
 * input parameters, passes them in the order start then end, and writes the double result to
 * ReturnTarget before succeeding. If reading or computing throws, it logs and fails without
 * changing the output.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/Time/Utility")]
    [ParadoxNotion.Design.Name("[GEF] GetElapsedHour($GameDateTime, $GameDateTime) (Utility)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] Utility의 메서드 GetElapsedHour을(를) 호출합니다.\n(TalviNex.Time.Utility)")]
    public class GEF_TalviNex_Time_Utility_GetElapsedHour_GameDateTime_GameDateTime : global::NodeCanvas.Framework.ActionTask
    {
        /// <summary>
        /// First argument; it is passed as startTime, so swapping the two inputs swaps the
        /// arguments of the call.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [ParadoxNotion.Design.Name("(▼) startTime", 0)]
        [Tooltip("'GameDateTime' 타입의 인자입니다.")]
        public global::NodeCanvas.Framework.BBParameter<TalviNex.Time.GameDateTime> Arg_startTime;
        /// <summary>
        /// Second argument, passed as endTime.
        /// </summary>
        [ParadoxNotion.Design.Name("(▼) endTime", 0)]
        [Tooltip("'GameDateTime' 타입의 인자입니다.")]
        public global::NodeCanvas.Framework.BBParameter<TalviNex.Time.GameDateTime> Arg_endTime;
        /// <summary>
        /// Output slot for the elapsed hours as a double; the value is stored without rounding, so
        /// 1.5 stays 1.5.
        /// </summary>
        [ParadoxNotion.Design.Name("(▲) 반환 값", 0)]
        [Tooltip("('double' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public global::NodeCanvas.Framework.BBParameter<double> ReturnTarget;

        protected override string info
        {
            // The summary shows both inputs and the output in call order, for example start, then
            // end, then the target variable.
            get { return "Utility.GetElapsedHour(" + Arg_startTime + ", " + Arg_endTime + ") → " + ReturnTarget; }
        }

        protected override void OnExecute()
        {
            try
            {
                // Both values are read before the call, start first, so each is taken from the
                // blackboard once.
                TalviNex.Time.GameDateTime __startTime = Arg_startTime.value;
                TalviNex.Time.GameDateTime __endTime = Arg_endTime.value;
                System.Func<TalviNex.Time.GameDateTime, TalviNex.Time.GameDateTime, double> __method = (startTime, endTime) =>
                {
                    return TalviNex.Time.Utility.GetElapsedHour(startTime, endTime);
                };
                double __result = __method(__startTime, __endTime);
                // Written only when GetElapsedHour returns, so a failure leaves the earlier result
                // in place.
                this.ReturnTarget.value = __result;
                EndAction(true);
            }
            catch (System.Exception e)
            {
                // As with any agentless node, agent.name is read here only when an agent is bound.
                UnityEngine.Debug.LogError("[GEF : " + "GetElapsedHour($GameDateTime, $GameDateTime)" + "] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
