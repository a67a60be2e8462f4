/*
 * Compares two bools fixed at construction with == or !=. ComparisonDisplayNames lists the symbols
 * in enum order, so an Operator's value is the index of its label.
 */
namespace TalviNex
{
    public class GlobalVariableBoolComparisonOperation
    {
        public enum Operator
        {
            Equal,
            NotEqual,
        }

        public static readonly string[] ComparisonDisplayNames = { "==", "!=" };

        private readonly Operator _operator;
        private readonly bool _lhs;
        private readonly bool _rhs;

        public GlobalVariableBoolComparisonOperation(Operator op, bool lhs, bool rhs)
        {
            _operator = op;
            _lhs = lhs;
            _rhs = rhs;
        }

        /// <summary>
        /// Any operator other than Equal is treated as NotEqual.
        /// </summary>
        public bool Operate() => _operator == Operator.Equal ? _lhs == _rhs : _lhs != _rhs;
    }
}
