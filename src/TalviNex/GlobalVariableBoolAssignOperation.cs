namespace TalviNex
{
    /// <summary>
    /// Writes a value to a bool global variable: set it, or set it to its opposite.
    /// </summary>
    public class GlobalVariableBoolAssignOperation
    {
        public enum Operator
        {
            Set,
            Not,
        }

        public static readonly string[] OperatorDisplayNames = { "=", "= !" };

        public void Operate(Operator op, int variableId, bool value)
        {
            GlobalVariable.Set(variableId, op == Operator.Not ? !value : value);
        }
    }
}
