/*
 * Holds one serializable test of a global variable against a literal or another variable and
 * evaluates it when asked. Its layout mirrors the assignment class: a left id, operators and
 * literals per type, a rhs-variable flag and a right id. Check reads the left value and picks a
 * branch by the left variable's current type. It returns the result of the matching comparison
 * operation, and any other type yields false.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    [Serializable]
    public class GlobalVariableComparison
    {
        #region Fields

        /// <summary>
        /// Left id, drawn with no label, no description and no type filter; the condition task's
        /// summary treats values of zero or less as unset.
        /// </summary>
        [SerializeField]
        [GlobalVariableSelector(false, false)]
        private int _lhsVariableId = 0;
        /// <summary>
        /// Operators per type; Check reads only the one for the left variable's type.
        /// </summary>
        [SerializeField]
        private GlobalVariableBoolComparisonOperation.Operator _boolComparison;
        [SerializeField]
        private GlobalVariableIntComparisonOperation.Operator _intComparison;
        [SerializeField]
        private GlobalVariableStringComparisonOperation.Operator _stringComparison;

        /// <summary>
        /// Literal right-hand comparators, used while the rhs-variable flag is false.
        /// </summary>
        [SerializeField]
        private bool _boolComparator = false;
        [SerializeField]
        private int _intComparator = 0;
        [SerializeField]
        private string _stringComparator;

        /// <summary>
        /// When true, the right side is read from the rhs id as the same type as the left variable.
        /// </summary>
        [SerializeField]
        private bool _isRhsVariable = false;
        [SerializeField]
        [GlobalVariableSelector(false, false)]
        private int _rhsVariableId = 0;

        #endregion Fields

        #region Properties

        public int LhsVariableId
        {
            get => _lhsVariableId;
            set => _lhsVariableId = value;
        }

        public GlobalVariableBoolComparisonOperation.Operator BoolComparison
        {
            get => _boolComparison;
            set => _boolComparison = value;
        }

        public GlobalVariableIntComparisonOperation.Operator IntComparison
        {
            get => _intComparison;
            set => _intComparison = value;
        }

        public GlobalVariableStringComparisonOperation.Operator StringComparison
        {
            get => _stringComparison;
            set => _stringComparison = value;
        }

        public bool BoolComparator
        {
            get => _boolComparator;
            set => _boolComparator = value;
        }

        public int IntComparator
        {
            get => _intComparator;
            set => _intComparator = value;
        }

        public string StringComparator
        {
            get => _stringComparator;
            set => _stringComparator = value;
        }

        public bool IsRhsVariable
        {
            get => _isRhsVariable;
            set => _isRhsVariable = value;
        }

        public int RhsVariableId
        {
            get => _rhsVariableId;
            set => _rhsVariableId = value;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The left value is fetched untyped and unboxed inside each branch to the type the switch
        /// chose. Example: an Int left variable holding 3, flag false and comparator 5 build the
        /// int comparison with the int operator, 3 and 5, and Check returns its Operate result.
        /// </summary>
        public bool Check()
        {
            object lhsValue = GlobalVariable.Get(_lhsVariableId);
            switch (GlobalVariable.GetVariableType(_lhsVariableId))
            {
                case GlobalVariableData.Type.Boolean:
                    {
                        bool rhsValue = _isRhsVariable ? GlobalVariable.Get<bool>(_rhsVariableId) : _boolComparator;
                        return new GlobalVariableBoolComparisonOperation(_boolComparison, (bool)lhsValue, rhsValue).Operate();
                    }
                case GlobalVariableData.Type.Int:
                    {
                        int rhsValue = _isRhsVariable ? GlobalVariable.Get<int>(_rhsVariableId) : _intComparator;
                        return new GlobalVariableIntComparisonOperation(_intComparison, (int)lhsValue, rhsValue).Operate();
                    }
                case GlobalVariableData.Type.String:
                    {
                        string rhsValue = _isRhsVariable ? GlobalVariable.Get<string>(_rhsVariableId) : _stringComparator;
                        return new GlobalVariableStringComparisonOperation(_stringComparison, (string)lhsValue, rhsValue).Operate();
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        #endregion Methods
    }
}
