/*
 * Turns navigation move events on this object into UnityEvents assigned in the inspector. The
 * chosen mode groups them in one of three ways: a single event for a move while another object is
 * selected, one event per direction, or one event per axis. Only the selected mode's events are
 * ever invoked, and ShowIf hides the other modes' fields in the inspector.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TalviNex
{
    public class UIMoveEvent : MonoBehaviour, IMoveHandler
    {
        private enum CheckType
        {
            MoveAnotherObject,
            Direction,
            Axis
        }

        /// <summary>
        /// _type decides which branch OnMove takes. Events assigned under the other modes stay
        /// wired but never fire.
        /// </summary>
        [SerializeField]
        private CheckType _type = CheckType.MoveAnotherObject;
        [SerializeField, ShowIf(nameof(_type), CheckType.MoveAnotherObject)]
        private UnityEvent _onMoved = new UnityEvent();
        [SerializeField, ShowIf(nameof(_type), CheckType.Direction)]
        private UnityEvent _onMoveLeft = new UnityEvent();
        [SerializeField, ShowIf(nameof(_type), CheckType.Direction)]
        private UnityEvent _onMoveRight = new UnityEvent();
        [SerializeField, ShowIf(nameof(_type), CheckType.Direction)]
        private UnityEvent _onMoveUp = new UnityEvent();
        [SerializeField, ShowIf(nameof(_type), CheckType.Direction)]
        private UnityEvent _onMoveDown = new UnityEvent();
        [SerializeField, ShowIf(nameof(_type), CheckType.Axis)]
        private UnityEvent _onMoveHorizontal = new UnityEvent();
        [SerializeField, ShowIf(nameof(_type), CheckType.Axis)]
        private UnityEvent _onMoveVertical = new UnityEvent();

        /// <summary>
        /// Unity's EventSystem calls this for a move input sent to this object. eventData.moveDir
        /// holds the direction, and eventData.selectedObject holds the object selected at that
        /// moment.
        /// </summary>
        public void OnMove(AxisEventData eventData)
        {
            switch (_type)
            {
                case CheckType.MoveAnotherObject:
                {
                    // When the event's selected object is still this GameObject, nothing fires.
                    // _onMoved runs only when it is some other object.
                    if (eventData.selectedObject == gameObject)
                    {
                        return;
                    }
                    _onMoved.Invoke();
                    break;
                }
                case CheckType.Direction:
                {
                    // MoveDirection.None matches no case here, so a move without a direction
                    // invokes nothing.
                    switch (eventData.moveDir)
                    {
                        case MoveDirection.Left:
                            _onMoveLeft.Invoke();
                            break;
                        case MoveDirection.Right:
                            _onMoveRight.Invoke();
                            break;
                        case MoveDirection.Up:
                            _onMoveUp.Invoke();
                            break;
                        case MoveDirection.Down:
                            _onMoveDown.Invoke();
                            break;
                    }
                    break;
                }
                case CheckType.Axis:
                {
                    switch (eventData.moveDir)
                    {
                        // Left and right share one event, as do up and down, so handlers learn
                        // only the axis and not which way the move went.
                        case MoveDirection.Left:
                        case MoveDirection.Right:
                            _onMoveHorizontal.Invoke();
                            break;
                        case MoveDirection.Up:
                        case MoveDirection.Down:
                            _onMoveVertical.Invoke();
                            break;
                    }
                    break;
                }
            }
        }
    }
}
