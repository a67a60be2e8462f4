// Stand-in for UnityEngine.EventSystems.MoveDirection (uGUI).
namespace UnityEngine.EventSystems
{
    public enum MoveDirection { Left, Up, Right, Down, None }
}
