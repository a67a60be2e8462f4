// Stand-in for NodeCanvas.Framework.BlackboardOnlyAttribute (NodeCanvas): marks a parameter that must be bound to a blackboard variable.
using System;

namespace NodeCanvas.Framework
{
    [AttributeUsage(AttributeTargets.Field)]
    public class BlackboardOnlyAttribute : Attribute { }
}
