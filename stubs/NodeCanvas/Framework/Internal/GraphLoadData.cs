// Stand-in for NodeCanvas.Framework.Internal.GraphLoadData (NodeCanvas); only named as a blackboard type by the AOT list.
namespace NodeCanvas.Framework.Internal
{
    public struct GraphLoadData { }
}
