// Stand-in for NodeCanvas.Framework.Status (NodeCanvas): the result of running a task or node.
namespace NodeCanvas.Framework
{
    public enum Status { Failure = 0, Success = 1, Running = 2, Resting = 3, Error = 4, Optional = 5 }
}
