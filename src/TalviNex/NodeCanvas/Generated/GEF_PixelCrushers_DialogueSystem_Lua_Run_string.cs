/*
 * Runs a string of Lua code through the static Lua.Run call as a NodeCanvas action and stores the
 * returned Lua.Result in a blackboard parameter. Success or failure depends only on whether the
 * call throws; the content of the returned Result is not inspected here.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/PixelCrushers/DialogueSystem/Lua")]
    [Name("[GEF] Run($string) (Lua)")]
    [Description("[자동 생성됨] Lua의 메서드 Run을(를) 호출합니다.\n(PixelCrushers.DialogueSystem.Lua)")]
    public class GEF_PixelCrushers_DialogueSystem_Lua_Run_string : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) luaCode")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_luaCode;

        [Name("(▲) 반환 값")]
        [Tooltip("('Result' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<global::PixelCrushers.DialogueSystem.Lua.Result> ReturnTarget;

        protected override string info
        {
            get { return "Lua.Run(" + Arg_luaCode + ") → " + ReturnTarget; }
        }

        protected override void OnExecute()
        {
            try
            {
                var returnValue = global::PixelCrushers.DialogueSystem.Lua.Run(Arg_luaCode.value);
                // Stored before EndAction(true) so later nodes can read it; on an exception this
                // line is skipped and ReturnTarget is left unchanged.
                ReturnTarget.value = returnValue;
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError("[GEF : Run($string)] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
