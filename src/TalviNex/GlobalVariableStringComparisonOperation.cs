/*
 * Compares two strings fixed at construction by equality, inequality or substring.
 * ComparisonDisplayNames follows the enum order.
 */
namespace TalviNex
{
    public class GlobalVariableStringComparisonOperation
    {
        public enum Operator
        {
            Equal,
            NotEqual,
            Contains,
        }

        public static readonly string[] ComparisonDisplayNames = { "==", "!=", "contains" };

        private readonly Operator _operator;
        private readonly string _lhs;
        private readonly string _rhs;

        public GlobalVariableStringComparisonOperation(Operator op, string lhs, string rhs)
        {
            _operator = op;
            _lhs = lhs;
            _rhs = rhs;
        }

        public bool Operate()
        {
            switch (_operator)
            {
                // String == compares content ordinally, and two nulls count as equal.
                case Operator.Equal: return _lhs == _rhs;
                case Operator.NotEqual: return _lhs != _rhs;
                // Contains and any unknown operator end here. A null on either side gives false,
                // the match is case-sensitive, and an empty rhs matches any non-null lhs.
                default: return _lhs != null && _rhs != null && _lhs.Contains(_rhs);
            }
        }
    }
}
