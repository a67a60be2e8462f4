/*
 * Switches input through the static ActionMapSwitcher.SwitchWithBind call, taking the action map
 * name from a blackboard parameter, as a NodeCanvas action with no return value. It ends with
 * success when the call returns and with failure when it throws.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/TalviNex/ActionMapSwitcher")]
    [Name("[GEF] SwitchWithBind($string) (ActionMapSwitcher)")]
    [Description("[자동 생성됨] ActionMapSwitcher의 메서드 SwitchWithBind을(를) 호출합니다.\n(TalviNex.ActionMapSwitcher)")]
    public class GEF_TalviNex_ActionMapSwitcher_SwitchWithBind_string : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) actionMapName")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_actionMapName;

        protected override string info
        {
            get { return "ActionMapSwitcher.SwitchWithBind(" + Arg_actionMapName + ")"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // The name is passed exactly as bound; an empty or null value is not filtered here
                // and reaches SwitchWithBind unchanged.
                global::TalviNex.ActionMapSwitcher.SwitchWithBind(Arg_actionMapName.value);
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError("[GEF : SwitchWithBind($string)] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
