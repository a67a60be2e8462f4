// Stand-in for NodeCanvas.BehaviourTrees.BehaviourTreeOwner (NodeCanvas): a GraphOwner of a BehaviourTree.
using NodeCanvas.Framework;

namespace NodeCanvas.BehaviourTrees
{
    public class BehaviourTreeOwner : GraphOwner<BehaviourTree> { }
}
