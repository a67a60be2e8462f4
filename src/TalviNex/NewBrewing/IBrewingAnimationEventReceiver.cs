using UnityEngine.EventSystems;

namespace TalviNex.NewBrewing
{
    /// <summary>
    /// 양조 애니메이션의 이벤트를 받을 수 있는 인터페이스입니다.
    /// <see cref="NewBrewing.BrewingAnimationController"/>가 애니메이션 이벤트를 브로드캐스트합니다.
    /// </summary>
    public interface IBrewingAnimationEventReceiver : IEventSystemHandler
    {
        /// <summary>
        /// <see cref="NewBrewing.BrewingAnimationController"/>가 특정 메시지를 브로드캐스트합니다.
        /// </summary>
        void Received(string message);
    }
}
