/*
 * Two NodeCanvas actions that write global variables. The non-generic one wraps an assignment
 * object, performs it and ends at once. Its summary mirrors the check task's, with the operator
 * display name and right-hand text chosen by the left variable's type. The generic one sets the
 * variable at an id, which may be bound to the blackboard, to a value of type T.
 */
using NodeCanvas.Framework;

using ParadoxNotion.Design;

namespace TalviNex.GlobalVariables.NodeCanvas
{
    [Category("✫ TalviNex/GlobalVariable")]
    [Description("특정 GlobalVariable에 값을 할당합니다.")]
    public class SetGlobalVariable : ActionTask
    {
        /// <summary>
        /// Initialized inline, so a new task starts with zero ids and default operators.
        /// </summary>
        public GlobalVariableAssigment Assignment = new GlobalVariableAssigment();

        protected override string info
        {
            get
            {
                // Ids of zero or less count as unset and fall back to the default summary.
                if (Assignment.LhsVariableId <= 0)
                {
                    return base.info;
                }
                else
                {
                    string variableName = Assignment.LhsVariableId > 0 ? GlobalVariableUtility.GetVariableIdString(Assignment.LhsVariableId) : "None";
                    GlobalVariableData.Type type = GlobalVariable.GetVariableType(Assignment.LhsVariableId);

                    string comparison;
                    switch (type)
                    {
                        case GlobalVariableData.Type.Boolean:
                            // Each operator enum is cast to int to index its display-name array,
                            // so enum values must line up with array positions.
                            comparison = GlobalVariableBoolAssignOperation.OperatorDisplayNames[(int)Assignment.BoolAssignOperator];
                            break;

                        case GlobalVariableData.Type.Int:
                            comparison = GlobalVariableIntAssignOperation.OperatorDisplayNames[(int)Assignment.IntAssignOperator];
                            break;

                        case GlobalVariableData.Type.String:
                            comparison = GlobalVariableStringAssignOperation.OperatorDisplayNames[(int)Assignment.StringAssignOperator];
                            break;

                        default:
                            comparison = string.Empty;
                            break;
                    }

                    string rhsString;
                    // The right side is the other variable's id string, None for an id of zero or
                    // less, or the literal for the left type.
                    if (Assignment.IsRhsVariable)
                    {
                        rhsString = Assignment.RhsVariableId > 0 ? GlobalVariableUtility.GetVariableIdString(Assignment.RhsVariableId) : "None";
                    }
                    else
                    {
                        switch (type)
                        {
                            case GlobalVariableData.Type.Boolean:
                                rhsString = Assignment.BoolRhsValue.ToString();
                                break;

                            case GlobalVariableData.Type.Int:
                                rhsString = Assignment.IntRhsValue.ToString();
                                break;

                            case GlobalVariableData.Type.String:
                                rhsString = Assignment.StringRhsValue;
                                break;

                            default:
                                rhsString = string.Empty;
                                break;
                        }
                    }

                    // Example: a Boolean variable whose id string is Door with literal true gives
                    // Set Global Variable <b>Door <color=white>op</color> True</b>, since
                    // bool.ToString prints True.
                    return "Set Global Variable <b>" + variableName + " <color=white>" + comparison + "</color> " + rhsString + "</b>";
                }
            }
        }

        /// <summary>
        /// Performs the assignment synchronously, then ends the action in the same execution.
        /// </summary>
        protected override void OnExecute()
        {
            Assignment.Assignment();
            EndAction();
        }
    }

    [Category("✫ TalviNex/GlobalVariable")]
    [Description("특정 GlobalVariable에 값을 할당합니다.\n(Boolean, Integer, String 외 사용 X)")]
    public class SetGlobalVariable<T> : ActionTask
    {
        public BBParameter<int> GlobalVariableId;
        public BBParameter<T> Value;

        protected override string info
        {
            get
            {
                // A blackboard-bound id is printed as the parameter itself; the doubled angle
                // bracket leaves a literal < before the bold tag.
                if (GlobalVariableId.isDefined)
                {
                    return string.Format("Global Variable <<b>{0}</b>> = {1}", GlobalVariableId, Value);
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
                        return string.Format("Global Variable <<b>{0}</b>> = {1}", variableName, Value);
                    }
                }
            }
        }

        protected override void OnExecute()
        {
            // Reads both parameters at execution time and writes Value as T to the variable at the
            // id.
            GlobalVariable.Set<T>(GlobalVariableId.value, Value.value);
            EndAction();
        }
    }
}
