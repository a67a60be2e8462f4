/*
 * Converts a blackboard Vector3 of Euler angles into a Quaternion with Quaternion.Euler in a
 * NodeCanvas action without an agent. The result is stored in ReturnTarget and the task ends with
 * success. If anything throws, the exception is logged and the task fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/Quaternion")]
    [Name("[GEF] Euler($Vector3) (Quaternion)")]
    [Description("[자동 생성됨] Quaternion의 메서드 Euler을(를) 호출합니다.\n(UnityEngine.Quaternion)")]
    public class GEF_UnityEngine_Quaternion_Euler_Vector3 : ActionTask
    {
        /// <summary>
        /// The angles are in degrees, not radians: (0, 90, 0) is a quarter turn about the y axis.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) euler")]
        [Tooltip("'Vector3' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.Vector3> Arg_euler;

        [Name("(▲) 반환 값")]
        [Tooltip("('Quaternion' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<UnityEngine.Quaternion> ReturnTarget;

        protected override string info
        {
            get
            {
                return "Quaternion.Euler(" +
                    $"{Arg_euler}" + ") → " + $"{ReturnTarget}";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                var __arg1 = Arg_euler.value;
                // Unity applies the rotations about z, then x, then y. Angles past 360 wrap, so
                // (0, 450, 0) gives the same rotation as (0, 90, 0).
                var __result = UnityEngine.Quaternion.Euler(__arg1);
                ReturnTarget.value = __result;
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError($"[GEF : Euler($Vector3)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
