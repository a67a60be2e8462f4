using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Layered2DSystem
{
    /// <summary>
    /// 레이어드 2d 시스템 오브젝트의 트리거 이벤트 핸들러
    /// </summary>
    public interface IL2DTriggerEventHandler : IEventSystemHandler
    {
        /// <summary>
        /// 트리거에 진입했을 때 처리해줄 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발신자, 이벤트 처리 시 레이어를 조정해줄 대상</param>
        /// <param name="col">트리거 충돌체</param>
        void Enter(Layered2DObject sender, Collider2D col);

        /// <summary>
        /// 트리거에서 나왔을 때 처리해줄 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발신자, 이벤트 처리 시 레이어를 조정해줄 대상</param>
        /// <param name="col">트리거 충돌체</param>
        void Exit(Layered2DObject sender, Collider2D col);
    }
}
