/*
 * Compares two ints fixed at construction with one of six operators, evaluated once per Operate
 * call. ComparisonDisplayNames holds the symbols in the same order as the enum values.
 */
namespace TalviNex
{
    public class GlobalVariableIntComparisonOperation
    {
        public enum Operator
        {
            Equal,
            NotEqual,
            Greater,
            GreaterOrEqual,
            Less,
            LessOrEqual,
        }

        /// <summary>
        /// The index equals the Operator value, e.g. Greater (2) maps to "&gt;".
        /// </summary>
        public static readonly string[] ComparisonDisplayNames = { "==", "!=", ">", ">=", "<", "<=" };

        private readonly Operator _operator;
        private readonly int _lhs;
        private readonly int _rhs;

        public GlobalVariableIntComparisonOperation(Operator op, int lhs, int rhs)
        {
            _operator = op;
            _lhs = lhs;
            _rhs = rhs;
        }

        public bool Operate()
        {
            switch (_operator)
            {
                case Operator.Equal: return _lhs == _rhs;
                case Operator.NotEqual: return _lhs != _rhs;
                case Operator.Greater: return _lhs > _rhs;
                case Operator.GreaterOrEqual: return _lhs >= _rhs;
                case Operator.Less: return _lhs < _rhs;
                // Covers LessOrEqual and also any value outside the enum. For example, (Operator)9
                // with lhs 3 and rhs 5 returns true.
                default: return _lhs <= _rhs;
            }
        }
    }
}
