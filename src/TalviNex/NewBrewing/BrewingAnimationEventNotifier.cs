using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.NewBrewing
{
    /// <summary>
    /// 조제 연출 중 이벤트가 발생할 때 해당 이벤트를 수신하는 IBrewingAnimationEventReceiver 객체에 메시지를 전달합니다.
    /// 프리팹의 루트에 추가하여 사용합니다.
    /// </summary>
    public class BrewingAnimationEventNotifier : MonoBehaviour
    {
        /// <summary>
        /// Sends the message to the nearest IBrewingAnimationEventReceiver on this object or one of
        /// its parents.
        /// </summary>
        public void Notify(string message)
        {
            ExecuteEvents.ExecuteHierarchy<IBrewingAnimationEventReceiver>(gameObject, null, (handler, e) =>
            {
                handler.Received(message);
            });
        }
    }
}
