/*
 * Calls Object.Destroy from a NodeCanvas action with no agent, taking the object and the delay
 * from blackboard parameters. The task reports success as soon as the destroy is scheduled, not
 * when the object is actually gone.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/GameObject")]
    [Name("[GEF] Destroy($Object, $float) (GameObject)")]
    [Description("[자동 생성됨] GameObject의 메서드 Destroy을(를) 호출합니다.\n(UnityEngine.GameObject)")]
    public class GEF_UnityEngine_GameObject_Destroy_Object_float : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) obj")]
        [Tooltip("'Object' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.Object> Arg_obj;

        /// <summary>
        /// Arg_t is the delay in seconds. A value of 0 destroys the object at the end of the
        /// current frame, and 2.5 destroys it about 2.5 seconds later.
        /// </summary>
        [Name("(▼) t")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_t;

        protected override string info
        {
            get
            {
                return "GameObject.Destroy(" +
                    $"{Arg_obj}" + ", " +
                    $"{Arg_t}" + ")";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                var __arg1 = Arg_obj.value;
                var __arg2 = Arg_t.value;
                // Object.Destroy accepts components and assets as well as game objects, so the
                // parameter is not limited to GameObject.
                UnityEngine.Object.Destroy(__arg1, __arg2);
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError($"[GEF : Destroy($Object, $float)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
