// Stand-in for NodeCanvas.Framework.Connection (NodeCanvas): a directed link between two nodes of a graph.
using System;

namespace NodeCanvas.Framework
{
    [Serializable]
    public class Connection
    {
        public Node sourceNode;
        public Node targetNode;
        public bool isActive = true;
    }
}
