/*
 * Defines what ObjectFollowController works with: front and back distances, a settable 2D
 * position, and follow notifications.
 */
using TalviNex.ObjectFollow;
using UnityEngine;

namespace TalviNex.ObjectFollow
{
    /// <summary>
    /// 추적되는 대상 게임오브젝트가 갖는
    /// 인터페이스
    /// </summary>
    public interface IFollower
    {
        float FrontDistance { get; }

        float BackDistance { get; }

        Vector2 Position { get; set; }

        /// <summary>
        /// Receives the controller, a starting position and a direction.
        /// </summary>
        void OnFollow(ObjectFollowController followController,
            Vector2 initialPosition, Vector2 direction);

        void OnUnfollow();
    }
}
