/*
 * Holds one serializable assignment to a global variable and performs it when asked. The left side
 * is a variable id. The right side is either a literal or another variable's id, chosen by the
 * rhs-variable flag. Separate operator and literal fields exist for bool, int and string.
 * Assignment picks one set by the left variable's type at call time, and the other two sets go
 * unused.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    [Serializable]
    public class GlobalVariableAssigment
    {
        #region Fields

        /// <summary>
        /// Left-hand variable id, drawn with the selector attribute with no label, no description
        /// and no type filter.
        /// </summary>
        [SerializeField]
        [GlobalVariableSelector(false, false)]
        private int _lhsVariableId = 0;
        /// <summary>
        /// Only the operator that matches the left variable's type is read; the other two keep
        /// whatever value was last set.
        /// </summary>
        [SerializeField]
        private GlobalVariableBoolAssignOperation.Operator _boolAssignOperator;
        [SerializeField]
        private GlobalVariableIntAssignOperation.Operator _intAssignOperator;
        [SerializeField]
        private GlobalVariableStringAssignOperation.Operator _stringAssignOperator;

        /// <summary>
        /// Literal right-hand values, one per type, ignored whenever the rhs-variable flag is set.
        /// </summary>
        [SerializeField]
        private bool _boolRhsValue = false;
        [SerializeField]
        private int _intRhsValue = 0;
        [SerializeField]
        private string _stringRhsValue;

        /// <summary>
        /// When true, the right side is read from the variable at the rhs id, as the left
        /// variable's type, instead of from a literal.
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

        public GlobalVariableBoolAssignOperation.Operator BoolAssignOperator
        {
            get => _boolAssignOperator;
            set => _boolAssignOperator = value;
        }

        public GlobalVariableIntAssignOperation.Operator IntAssignOperator
        {
            get => _intAssignOperator;
            set => _intAssignOperator = value;
        }

        public GlobalVariableStringAssignOperation.Operator StringAssignOperator
        {
            get => _stringAssignOperator;
            set => _stringAssignOperator = value;
        }

        public bool BoolRhsValue
        {
            get => _boolRhsValue;
            set => _boolRhsValue = value;
        }

        public int IntRhsValue
        {
            get => _intRhsValue;
            set => _intRhsValue = value;
        }

        public string StringRhsValue
        {
            get => _stringRhsValue;
            set => _stringRhsValue = value;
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
        /// Looks up the left variable's type first, then hands the operator, the left id and the
        /// right value to the matching operation. Example: an Int left variable, flag false and
        /// literal 5 call the int operation with the int operator, the left id and 5. A type
        /// outside the three cases does nothing.
        /// </summary>
        public void Assignment()
        {
            GlobalVariableData.Type type = GlobalVariable.GetVariableType(_lhsVariableId);
            if (type == GlobalVariableData.Type.Boolean)
            {
                new GlobalVariableBoolAssignOperation().Operate(
                    _boolAssignOperator, _lhsVariableId, _isRhsVariable ? GlobalVariable.Get<bool>(_rhsVariableId) : _boolRhsValue);
            }
            else if (type == GlobalVariableData.Type.Int)
            {
                new GlobalVariableIntAssignOperation().Operate(
                    _intAssignOperator, _lhsVariableId, _isRhsVariable ? GlobalVariable.Get<int>(_rhsVariableId) : _intRhsValue);
            }
            else if (type == GlobalVariableData.Type.String)
            {
                new GlobalVariableStringAssignOperation().Operate(
                    _stringAssignOperator, _lhsVariableId, _isRhsVariable ? GlobalVariable.Get<string>(_rhsVariableId) : _stringRhsValue);
            }
        }

        #endregion Methods
    }
}
