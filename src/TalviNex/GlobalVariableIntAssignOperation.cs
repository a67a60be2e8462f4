namespace TalviNex
{
    /// <summary>
    /// Writes to an int global variable: set, add, subtract, multiply or divide by the value
    /// (dividing by zero leaves the variable as it is).
    /// </summary>
    public class GlobalVariableIntAssignOperation
    {
        public enum Operator
        {
            Set,
            Add,
            Subtract,
            Multiply,
            Divide,
        }

        public static readonly string[] OperatorDisplayNames = { "=", "+=", "-=", "*=", "/=" };

        public void Operate(Operator op, int variableId, int value)
        {
            var current = GlobalVariable.Get<int>(variableId);
            switch (op)
            {
                case Operator.Set: current = value; break;
                case Operator.Add: current += value; break;
                case Operator.Subtract: current -= value; break;
                case Operator.Multiply: current *= value; break;
                case Operator.Divide:
                    if (value == 0) return;
                    current /= value;
                    break;
            }

            GlobalVariable.Set(variableId, current);
        }
    }
}
