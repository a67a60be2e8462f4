/*
 * Places a scene object in an ObjectFollowController's column as an IFollower. The controller
 * writes Position each frame, reads FrontDistance and BackDistance to space members along its
 * recorded path, and calls OnFollow and OnUnfollow when membership changes. OnFollow stores the
 * controller, moves the object to the given start point, turns an optional NPCAnimationSync toward
 * the given direction and fires the follow UnityEvent. UnfollowSelf asks the stored controller to
 * remove this object, which calls back into OnUnfollow.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.ObjectFollow
{
    public class ObjectFollower : MonoBehaviour, IFollower
    {
        //================================================================================
        // 변수
        //================================================================================

        [SerializeField]
        private UnityEvent _onFollow = new UnityEvent();
        [SerializeField]
        private UnityEvent _onUnfollow = new UnityEvent();

        /// <summary>
        /// Holds a value only between OnFollow and OnUnfollow; while it is null, UnfollowSelf does
        /// nothing.
        /// </summary>
        private ObjectFollowController _followController;

        private Animator Editor_animator;
        private NPCAnimationSync _animationSync;

        //================================================================================
        // 프로퍼티
        //================================================================================
        #region 프로퍼티

        /// <summary> 자신이 따라가야하는 오브젝트와의 간격 </summary>
        [field: SerializeField, Label("앞 간격")]
        public float FrontDistance { get; private set; }

        /// <summary> 앞의 오브젝트가 자신과의 간격 </summary>
        [field: SerializeField, Label("뒤 간격")]
        public float BackDistance { get; private set; }

        /// <summary> 위치 프로퍼티 </summary>
        public Vector2 Position
        {
            get => transform.position;
            // Replaces x and y but keeps the current z, so position updates from the column never
            // change depth.
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        #endregion

        /// <summary>
        /// Code subscribers join the same UnityEvents as the inspector listeners, so both fire
        /// together on follow and unfollow.
        /// </summary>
        public event UnityAction FollowEvent
        {
            add => _onFollow.AddListener(value);
            remove => _onFollow.RemoveListener(value);
        }

        public event UnityAction UnfollowEvent
        {
            add => _onUnfollow.AddListener(value);
            remove => _onUnfollow.RemoveListener(value);
        }

        //================================================================================
        // MonoBehaviour API
        //================================================================================
        #region MonoBehaviour API

        private void Awake()
        {
            // The animation sync is optional; when it is absent, OnFollow skips setting the look
            // direction.
            TryGetComponent(out _animationSync);
        }

        #endregion

        //================================================================================
        // IFollower API
        //================================================================================
        #region IFollower API

        public void OnFollow(ObjectFollowController followController, Vector2 initialPosition, Vector2 direction)
        {
            _followController = followController;

            // Unlike the Position setter, this direct assignment converts the Vector2 with z set
            // to 0.
            transform.position = initialPosition;

            if (_animationSync)
            {
                _animationSync.SetLookDirection(direction);
            }

            _onFollow.Invoke();
        }

        public void OnUnfollow()
        {
            _followController = null;
            _onUnfollow.Invoke();
        }

        #endregion

        //================================================================================
        // 인스펙터 편의 기능
        //================================================================================
        #region 인스펙터 편의 기능

        /// <summary> 자신을 대열에서 뺌 </summary>
        [Button]
        public void UnfollowSelf()
        {
            if (_followController)
            {
                // RemoveFollower calls OnUnfollow only if this object was in that controller's
                // list, and OnUnfollow then clears _followController.
                _followController.RemoveFollower(this);
            }
        }

        #endregion
    }
}
