// Stand-in for NodeCanvas.Framework.IBlackboard (NodeCanvas): variables by name, with an optional parent searched after them.
using System.Collections.Generic;

namespace NodeCanvas.Framework
{
    public interface IBlackboard
    {
        Dictionary<string, Variable> variables { get; }
        IBlackboard parent { get; }
    }
}
