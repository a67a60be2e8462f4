/*
 * Joins three blackboard strings in order with the string + operator and stores the result in
 * ReturnTarget. The action finishes in the same call: success after the store, or failure after
 * the exception is logged with the agent's name, shown as null when no agent is bound.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/System/String")]
    [Name("[GEF] Concat($string, $string, $string) (string)")]
    [Description("[자동 생성됨] String의 메서드 Concat을(를) 호출합니다.\n(System.String)")]
    public class GEF_string_Concat_string_string_string : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) str0")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_str0;

        [Name("(▼) str1")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_str1;

        [Name("(▼) str2")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_str2;

        [Name("(▲) 반환 값")]
        [Tooltip("('string' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<string> ReturnTarget;

        protected override string info
        {
            get { return "String.Concat(" + Arg_str0 + ", " + Arg_str1 + ", " + Arg_str2 + ") → " + ReturnTarget; }
        }

        protected override void OnExecute()
        {
            try
            {
                var _str0 = Arg_str0.value;
                var _str1 = Arg_str1.value;
                var _str2 = Arg_str2.value;
                // Null operands count as empty, so "a", null and "c" give "ac"; the result is
                // never null, even when all three inputs are null.
                var returnValue = _str0 + _str1 + _str2;
                ReturnTarget.value = returnValue;
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError("[GEF : Concat($string, $string, $string)] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
