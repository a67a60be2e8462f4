// Stand-in for ParadoxNotion enums CompareMethod, OperationMethod and TriggerTypes (NodeCanvas); the three share this file.
namespace ParadoxNotion
{
    public enum CompareMethod { EqualTo, GreaterThan, LessThan, GreaterOrEqualTo, LessOrEqualTo }

    public enum OperationMethod { Set, Add, Subtract, Multiply, Divide }

    public enum TriggerTypes { OnEnter, OnExit, OnStay }
}
