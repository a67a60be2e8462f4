// Stand-in for ParadoxNotion.OperationTools (NodeCanvas): arithmetic and comparison by OperationMethod/CompareMethod.
using System;

namespace ParadoxNotion
{
    public static class OperationTools
    {
        public static string GetOperationString(OperationMethod om)
        {
            switch (om)
            {
                case OperationMethod.Add: return " += ";
                case OperationMethod.Subtract: return " -= ";
                case OperationMethod.Multiply: return " *= ";
                case OperationMethod.Divide: return " /= ";
                default: return " = ";
            }
        }

        public static string GetCompareString(CompareMethod cm)
        {
            switch (cm)
            {
                case CompareMethod.GreaterThan: return " > ";
                case CompareMethod.LessThan: return " < ";
                case CompareMethod.GreaterOrEqualTo: return " >= ";
                case CompareMethod.LessOrEqualTo: return " <= ";
                default: return " == ";
            }
        }

        public static float Operate(float a, float b, OperationMethod om, float delta = 1f)
        {
            switch (om)
            {
                case OperationMethod.Set: return b;
                case OperationMethod.Add: return a + b * delta;
                case OperationMethod.Subtract: return a - b * delta;
                case OperationMethod.Multiply: return a * (b * delta);
                // A zero divisor gives back a unchanged in this stub, while NodeCanvas divides by
                // b * delta anyway, which for floats yields infinity or NaN.
                case OperationMethod.Divide: return b == 0 ? a : a / (b * delta);
            }
            return a;
        }

        public static int Operate(int a, int b, OperationMethod om)
        {
            switch (om)
            {
                case OperationMethod.Set: return b;
                case OperationMethod.Add: return a + b;
                case OperationMethod.Subtract: return a - b;
                case OperationMethod.Multiply: return a * b;
                // A zero divisor gives back a unchanged in this stub, while NodeCanvas computes a
                // / b, which for ints throws DivideByZeroException.
                case OperationMethod.Divide: return b == 0 ? a : a / b;
            }
            return a;
        }

        public static bool Compare(float a, float b, CompareMethod cm, float floatingPoint)
        {
            switch (cm)
            {
                case CompareMethod.EqualTo: return Math.Abs(a - b) <= floatingPoint;
                case CompareMethod.GreaterThan: return a > b;
                case CompareMethod.LessThan: return a < b;
                case CompareMethod.GreaterOrEqualTo: return a >= b;
                case CompareMethod.LessOrEqualTo: return a <= b;
            }
            return false;
        }

        public static bool Compare(int a, int b, CompareMethod cm)
        {
            switch (cm)
            {
                case CompareMethod.EqualTo: return a == b;
                case CompareMethod.GreaterThan: return a > b;
                case CompareMethod.LessThan: return a < b;
                case CompareMethod.GreaterOrEqualTo: return a >= b;
                case CompareMethod.LessOrEqualTo: return a <= b;
            }
            return false;
        }
    }
}
