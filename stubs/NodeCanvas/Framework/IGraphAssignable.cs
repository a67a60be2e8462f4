// Stand-in for NodeCanvas.Framework.IGraphAssignable (NodeCanvas): a node that runs a sub-graph instance and maps variables into it.
using System.Collections.Generic;
using NodeCanvas.Framework.Internal;

namespace NodeCanvas.Framework
{
    public interface IGraphAssignable
    {
        Graph subGraph { get; set; }
        Graph currentInstance { get; }
        List<BBMappingParameter> variablesMap { get; set; }
    }
}
