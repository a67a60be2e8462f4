/*
 * Exposes static Vector3 math functions as NodeCanvas action tasks that need no agent. On
 * execution each task reads its vector and float inputs from blackboard parameters and calls
 * Vector3.Distance, Lerp or Magnitude. It writes the result into ReturnTarget and ends with
 * success within the same call. Any exception is logged, with "null" shown in place of a missing
 * agent, and ends the task with failure.
 */
using System;

using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// [자동 생성됨] Vector3의 메서드 Distance을(를) 호출합니다.
    /// (UnityEngine.Vector3)
    /// </summary>
    [Name("[GEF] Distance($Vector3, $Vector3) (Vector3)", 0)]
    [Category("✫ TalviNex/UnityEngine/Vector3")]
    [Description("[자동 생성됨] Vector3의 메서드 Distance을(를) 호출합니다.\n(UnityEngine.Vector3)")]
    public class GEF_UnityEngine_Vector3_Distance_Vector3_Vector3 : ActionTask
    {
        /// <summary>
        /// First point; Distance is symmetric, so swapping a and b gives the same result.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) a", 0)]
        [Tooltip("'Vector3' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.Vector3> Arg_a;

        [Name("(▼) b", 0)]
        [Tooltip("'Vector3' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.Vector3> Arg_b;

        /// <summary>
        /// Receives the distance as a float, for example 5 for a = (0,0,0) and b = (3,4,0).
        /// </summary>
        [Name("(▲) 반환 값", 0)]
        [Tooltip("('float' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<System.Single> ReturnTarget;

        protected override string info
        {
            get { return $"Vector3.Distance({Arg_a}, {Arg_b}) → {ReturnTarget}"; }
        }

        protected override void OnExecute()
        {
            try
            {
                var arg1 = Arg_a.value;
                var arg2 = Arg_b.value;

                // Distance is the length of a minus b; for (0,0,0) and (3,4,0) that is √(9+16+0) =
                // 5.
                var result = UnityEngine.Vector3.Distance(arg1, arg2);
                ReturnTarget.value = result;

                EndAction(true);
            }
            catch (Exception ex)
            {
                // Because the task has no agent type, agent may be null, and the log falls back to
                // the text "null".
                Debug.LogError($"[GEF : Distance($Vector3, $Vector3)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {ex.Message}\n{ex.StackTrace}");
                EndAction(false);
            }
        }
    }

    /// <summary>
    /// [자동 생성됨] Vector3의 메서드 Lerp을(를) 호출합니다.
    /// (UnityEngine.Vector3)
    /// </summary>
    [Name("[GEF] Lerp($Vector3, $Vector3, $float) (Vector3)", 0)]
    [Category("✫ TalviNex/UnityEngine/Vector3")]
    [Description("[자동 생성됨] Vector3의 메서드 Lerp을(를) 호출합니다.\n(UnityEngine.Vector3)")]
    public class GEF_UnityEngine_Vector3_Lerp_Vector3_Vector3_float : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) a", 0)]
        [Tooltip("'Vector3' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.Vector3> Arg_a;

        [Name("(▼) b", 0)]
        [Tooltip("'Vector3' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.Vector3> Arg_b;

        /// <summary>
        /// Unity's Lerp clamps t to the range 0 to 1, so values outside that range yield a or b.
        /// </summary>
        [Name("(▼) t", 0)]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_t;

        /// <summary>
        /// Receives the interpolated point; for a = (0,0,0), b = (10,0,0) and t = 0.25 it is
        /// (2.5,0,0).
        /// </summary>
        [Name("(▲) 반환 값", 0)]
        [Tooltip("('Vector3' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<UnityEngine.Vector3> ReturnTarget;

        protected override string info
        {
            get { return $"Vector3.Lerp({Arg_a}, {Arg_b}, {Arg_t}) → {ReturnTarget}"; }
        }

        protected override void OnExecute()
        {
            try
            {
                var arg1 = Arg_a.value;
                var arg2 = Arg_b.value;
                var arg3 = Arg_t.value;

                // Computes a + (b − a)·t with t clamped; t = 2 gives (10,0,0) for the points
                // above, and t = −1 gives (0,0,0).
                var result = UnityEngine.Vector3.Lerp(arg1, arg2, arg3);
                ReturnTarget.value = result;

                EndAction(true);
            }
            catch (Exception ex)
            {
                Debug.LogError($"[GEF : Lerp($Vector3, $Vector3, $float)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {ex.Message}\n{ex.StackTrace}");
                EndAction(false);
            }
        }
    }

    /// <summary>
    /// [자동 생성됨] Vector3의 메서드 Magnitude을(를) 호출합니다.
    /// (UnityEngine.Vector3)
    /// </summary>
    [Name("[GEF] Magnitude($Vector3) (Vector3)", 0)]
    [Category("✫ TalviNex/UnityEngine/Vector3")]
    [Description("[자동 생성됨] Vector3의 메서드 Magnitude을(를) 호출합니다.\n(UnityEngine.Vector3)")]
    public class GEF_UnityEngine_Vector3_Magnitude_Vector3 : ActionTask
    {
        /// <summary>
        /// The vector whose length is measured.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) vector", 0)]
        [Tooltip("'Vector3' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.Vector3> Arg_vector;

        /// <summary>
        /// Receives the non-negative length, for example 3 for (1,2,2).
        /// </summary>
        [Name("(▲) 반환 값", 0)]
        [Tooltip("('float' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<System.Single> ReturnTarget;

        protected override string info
        {
            get { return $"Vector3.Magnitude({Arg_vector}) → {ReturnTarget}"; }
        }

        protected override void OnExecute()
        {
            try
            {
                var arg1 = Arg_vector.value;

                // The length is the square root of x² + y² + z²; for (1,2,2) that is √9 = 3.
                var result = UnityEngine.Vector3.Magnitude(arg1);
                ReturnTarget.value = result;

                EndAction(true);
            }
            catch (Exception ex)
            {
                Debug.LogError($"[GEF : Magnitude($Vector3)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {ex.Message}\n{ex.StackTrace}");
                // Ends with failure after the error is logged, like every other task in these
                // files.
                EndAction(false);
            }
        }
    }

}
