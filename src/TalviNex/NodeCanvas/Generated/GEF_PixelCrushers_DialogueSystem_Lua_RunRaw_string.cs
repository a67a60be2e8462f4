/*
 * Runs a string of Lua code through the static Lua.RunRaw call as a NodeCanvas action, reading the
 * code from a blackboard parameter and writing the LuaValue result back to another. Both paths end
 * the action inside OnExecute, so it completes in a single call with success or failure.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/PixelCrushers/DialogueSystem/Lua")]
    [Name("[GEF] RunRaw($string) (Lua)")]
    [Description("[자동 생성됨] Lua의 메서드 RunRaw을(를) 호출합니다.\n(PixelCrushers.DialogueSystem.Lua)")]
    public class GEF_PixelCrushers_DialogueSystem_Lua_RunRaw_string : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) luaCode")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_luaCode;

        [Name("(▲) 반환 값")]
        [Tooltip("('LuaValue' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<global::Language.Lua.LuaValue> ReturnTarget;

        protected override string info
        {
            get { return "Lua.RunRaw(" + Arg_luaCode + ") → " + ReturnTarget; }
        }

        protected override void OnExecute()
        {
            try
            {
                var returnValue = global::PixelCrushers.DialogueSystem.Lua.RunRaw(Arg_luaCode.value);
                // The result is written before EndAction(true), so nodes that follow a success
                // already see it; if RunRaw throws, this line is skipped and ReturnTarget keeps
                // its previous value.
                ReturnTarget.value = returnValue;
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError("[GEF : RunRaw($string)] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
