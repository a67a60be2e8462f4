/*
 * NodeCanvas condition task that wraps a global variable comparison. Its check passes straight to
 * the comparison object. Its info property builds the node summary from the same fields, choosing
 * the operator display name and the right-hand text by the left variable's current type.
 */
using NodeCanvas.Framework;

using ParadoxNotion.Design;

namespace TalviNex.GlobalVariables.NodeCanvas
{
    [Category("✫ TalviNex/GlobalVariable")]
    [Description("특정 GlobalVariable 값이 어떤 상태인지 체크합니다.")]
    public class CheckGlobalVariable : ConditionTask
    {
        #region Fields

        /// <summary>
        /// Initialized inline, so a new task starts with a comparison whose ids are zero.
        /// </summary>
        public GlobalVariableComparison Comparison = new GlobalVariableComparison();

        #endregion Fields

        #region Properties

        protected override string info
        {
            get
            {
                // An id of zero or less counts as unset, so the default summary is shown.
                if (Comparison.LhsVariableId <= 0)
                {
                    return base.info;
                }
                else
                {
                    string variableName = Comparison.LhsVariableId > 0 ? GlobalVariableUtility.GetVariableIdString(Comparison.LhsVariableId) : "None";
                    GlobalVariableData.Type type = GlobalVariable.GetVariableType(Comparison.LhsVariableId);

                    string comparison;
                    switch (type)
                    {
                        case GlobalVariableData.Type.Boolean:
                            // Casting the operator enum to int indexes the display-name array, so
                            // the enum's values must match the array's positions.
                            comparison = GlobalVariableBoolComparisonOperation.ComparisonDisplayNames[(int)Comparison.BoolComparison];
                            break;

                        case GlobalVariableData.Type.Int:
                            comparison = GlobalVariableIntComparisonOperation.ComparisonDisplayNames[(int)Comparison.IntComparison];
                            break;

                        case GlobalVariableData.Type.String:
                            comparison = GlobalVariableStringComparisonOperation.ComparisonDisplayNames[(int)Comparison.StringComparison];
                            break;

                        default:
                            comparison = string.Empty;
                            break;
                    }

                    string rhsString;
                    // A right-hand variable is shown by its id string, or None when its id is zero
                    // or less; otherwise the literal for the left type is printed.
                    if (Comparison.IsRhsVariable)
                    {
                        rhsString = Comparison.RhsVariableId > 0 ? GlobalVariableUtility.GetVariableIdString(Comparison.RhsVariableId) : "None";
                    }
                    else
                    {
                        switch (type)
                        {
                            case GlobalVariableData.Type.Boolean:
                                rhsString = Comparison.BoolComparator.ToString();
                                break;

                            case GlobalVariableData.Type.Int:
                                rhsString = Comparison.IntComparator.ToString();
                                break;

                            case GlobalVariableData.Type.String:
                                rhsString = Comparison.StringComparator;
                                break;

                            default:
                                rhsString = string.Empty;
                                break;
                        }
                    }

                    // Example: an Int variable whose id string is Score with comparator 10 gives
                    // Check Global Variable <b>Score <color=white>op</color> 10</b>, where op is
                    // the int operator's display name.
                    return "Check Global Variable <b>" + variableName + " <color=white>" + comparison + "</color> " + rhsString + "</b>";
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The condition's result comes straight from Comparison.Check whenever NodeCanvas
        /// evaluates this task.
        /// </summary>
        protected override bool OnCheck()
        {
            return Comparison.Check();
        }

        #endregion Methods
    }
}
