/*
 * Rounds a blackboard float up with Mathf.CeilToInt in a NodeCanvas action without an agent. The
 * resulting int is stored in ReturnTarget and the task ends with success. If anything throws, the
 * exception is logged and the task fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/Mathf")]
    [Name("[GEF] CeilToInt($float) (Mathf)")]
    [Description("[자동 생성됨] Mathf의 메서드 CeilToInt을(를) 호출합니다.\n(UnityEngine.Mathf)")]
    public class GEF_UnityEngine_Mathf_CeilToInt_float : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) f")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_f;

        /// <summary>
        /// Left unchanged when the call throws, because the store comes after the call.
        /// </summary>
        [Name("(▲) 반환 값")]
        [Tooltip("('int' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<System.Int32> ReturnTarget;

        protected override string info
        {
            get
            {
                return "Mathf.CeilToInt(" +
                    $"{Arg_f}" + ") → " + $"{ReturnTarget}";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                var __arg1 = Arg_f.value;
                // Rounds toward positive infinity: 2.1 gives 3, -2.1 gives -2, and 4.0 stays 4.
                var __result = UnityEngine.Mathf.CeilToInt(__arg1);
                ReturnTarget.value = __result;
                // The result is stored before success is reported, so later nodes see the new
                // value.
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError($"[GEF : CeilToInt($float)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
