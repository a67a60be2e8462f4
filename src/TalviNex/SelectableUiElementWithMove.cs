using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace TalviNex
{
    //NOTE: scrollRect랑 상호작용 불편함 (InputSystemUIInputModule에서 스크롤로 변환해서 마찬가지로 스크롤 처리함. 마땅한 해결책이 생각나지 않음)
    public class SelectableUiElementWithMove : SelectableUiElement, ISubmitHandler, ICancelHandler, IMoveHandler
    {
        [SerializeField]
        private UnityEvent<AxisEventData> _onMove;
        
        public UnityEvent<AxisEventData> MoveEvent => _onMove;
        /// <summary>
        /// Blocks navigation while paused; otherwise performs normal navigation and then raises the
        /// move event.
        /// </summary>
        void IMoveHandler.OnMove(AxisEventData axisEventData)
        {
            if (_isInputPaused)
            {
                return;
            }
            base.OnMove(axisEventData);
            // Not null-checked, unlike the other events; relies on serialization creating the
            // event.
            _onMove.Invoke(axisEventData);
        }
    }
}
