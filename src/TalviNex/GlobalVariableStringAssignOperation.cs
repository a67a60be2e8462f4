namespace TalviNex
{
    /// <summary>
    /// Writes to a string global variable: set it, or add the value at its end.
    /// </summary>
    public class GlobalVariableStringAssignOperation
    {
        public enum Operator
        {
            Set,
            Append,
        }

        public static readonly string[] OperatorDisplayNames = { "=", "+=" };

        public void Operate(Operator op, int variableId, string value)
        {
            GlobalVariable.Set(variableId, op == Operator.Append ? GlobalVariable.Get<string>(variableId) + value : value);
        }
    }
}
