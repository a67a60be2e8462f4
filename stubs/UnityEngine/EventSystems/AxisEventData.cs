// Stand-in for UnityEngine.EventSystems.AxisEventData (uGUI): move event payload.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Holds a move vector and direction.
    /// </summary>
    public class AxisEventData : BaseEventData
    {
        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; }
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { moveVector = Vector2.zero; moveDir = MoveDirection.None; }
    }
}
