/*
 * Runs Color.Lerp from a NodeCanvas action that needs no agent. Both colors and t are read from
 * blackboard parameters, and the blended color is stored in ReturnTarget before the task succeeds.
 * If anything throws, the exception is logged and the task fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/Color")]
    [Name("[GEF] Lerp($Color, $Color, $float) (Color)")]
    [Description("[자동 생성됨] Color의 메서드 Lerp을(를) 호출합니다.\n(UnityEngine.Color)")]
    public class GEF_UnityEngine_Color_Lerp_Color_Color_float : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) a")]
        [Tooltip("'Color' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.Color> Arg_a;

        [Name("(▼) b")]
        [Tooltip("'Color' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.Color> Arg_b;

        [Name("(▼) t")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_t;

        /// <summary>
        /// ReturnTarget is written only after Lerp returns, so a call that throws leaves its
        /// previous value unchanged.
        /// </summary>
        [Name("(▲) 반환 값")]
        [Tooltip("('Color' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<UnityEngine.Color> ReturnTarget;

        protected override string info
        {
            get
            {
                return "Color.Lerp(" +
                    $"{Arg_a}" + ", " +
                    $"{Arg_b}" + ", " +
                    $"{Arg_t}" + ") → " + $"{ReturnTarget}";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                var __arg1 = Arg_a.value;
                var __arg2 = Arg_b.value;
                var __arg3 = Arg_t.value;
                // Lerp clamps t to 0..1 and blends each channel. With a as opaque black and b as
                // opaque white, t = 0.25 gives (0.25, 0.25, 0.25, 1), and t = 2 gives white.
                var __result = UnityEngine.Color.Lerp(__arg1, __arg2, __arg3);
                ReturnTarget.value = __result;
                // Success is reported only after the store, so nodes that run next read the new
                // color.
                EndAction(true);
            }
            catch (System.Exception e)
            {
                // The message reads agent.name only when an agent is set, so this log line runs
                // without one too.
                UnityEngine.Debug.LogError($"[GEF : Lerp($Color, $Color, $float)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
