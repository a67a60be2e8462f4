/*
 * NodeCanvas action that copies one global variable, chosen by id, into a blackboard parameter of
 * type T and ends at once.
 */
using NodeCanvas.Framework;

using ParadoxNotion.Design;

namespace TalviNex.GlobalVariables.NodeCanvas
{
    [Category("✫ TalviNex/GlobalVariable")]
    [Description("특정 GlobalVariable 값을 반환합니다.\n(Boolean, Integer, String 외 사용 X)")]
    public class GetGlobalVariable<T> : ActionTask
    {
        public BBParameter<int> GlobalVariableId;
        public BBParameter<T> SaveAs;

        protected override string info
        {
            get
            {
                // When the id parameter is bound to a blackboard variable, the parameter itself is
                // formatted instead of being resolved to an id string.
                if (GlobalVariableId.isDefined)
                {
                    return string.Format("{0} = Get Global Variable <<b>{1}</b>>", SaveAs, GlobalVariableId);
                }
                else
                {
                    if (GlobalVariableId.value <= 0)
                    {
                        return base.info;
                    }
                    else
                    {
                        string variableName = GlobalVariableId.value > 0 ? GlobalVariableUtility.GetVariableIdString(GlobalVariableId.value) : "None";
                        return string.Format("{0} = Get Global Variable <b>{1}</b>", SaveAs, variableName);
                    }
                }
            }
        }

        protected override void OnExecute()
        {
            // Reads the id at execution time, so a bound id uses the blackboard's current value;
            // the action then ends in the same execution.
            SaveAs.value = GlobalVariable.Get<T>(GlobalVariableId.value);
            EndAction();
        }
    }
}
