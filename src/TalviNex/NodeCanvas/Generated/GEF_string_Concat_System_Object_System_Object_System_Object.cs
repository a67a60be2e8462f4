/*
 * Joins three values of any type into one string with String.Concat(object, object, object) as a
 * NodeCanvas action, storing the result in a blackboard string before ending with success; an
 * exception is logged and ends the action with failure.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/System/String")]
    [Name("[GEF] Concat($global::System.Object, $global::System.Object, $global::System.Object) (string)")]
    [Description(
        "[자동 생성됨] String의 메서드 Concat을(를) 호출합니다.\n(System.String)")]
    public class GEF_string_Concat_System_Object_System_Object_System_Object : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) arg0")]
        [Tooltip("'Object' 타입의 인자입니다.")]
        public BBParameter<global::System.Object> Arg_arg0;

        [Name("(▼) arg1")]
        [Tooltip("'Object' 타입의 인자입니다.")]
        public BBParameter<global::System.Object> Arg_arg1;

        [Name("(▼) arg2")]
        [Tooltip("'Object' 타입의 인자입니다.")]
        public BBParameter<global::System.Object> Arg_arg2;

        [Name("(▲) 반환 값")]
        [Tooltip("('string' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<string> ReturnTarget;

        protected override string info
        {
            get { return "String.Concat(" + Arg_arg0 + ", " + Arg_arg1 + ", " + Arg_arg2 + ") → " + ReturnTarget; }
        }

        protected override void OnExecute()
        {
            try
            {
                // All three arguments are read, in order, when the action executes, so the result
                // reflects the blackboard at that moment.
                var _arg0 = Arg_arg0.value;
                var _arg1 = Arg_arg1.value;
                var _arg2 = Arg_arg2.value;
                // Each argument becomes its ToString text and null becomes empty, so 1, null and
                // true give "1True", since a bool's ToString is capitalized.
                var returnValue = global::System.String.Concat(_arg0, _arg1, _arg2);
                ReturnTarget.value = returnValue;
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError("[GEF : Concat($global::System.Object, $global::System.Object, $global::System.Object)] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
