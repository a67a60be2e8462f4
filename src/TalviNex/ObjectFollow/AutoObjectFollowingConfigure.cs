/*
 * Adds this object's ObjectFollower to an ObjectFollowController's column once at startup, taking
 * the controller either from a serialized reference or from a scene object found by name in Start.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.ObjectFollow
{
    [RequireComponent(typeof(ObjectFollower))]
    public class AutoObjectFollowingConfigure : MonoBehaviour
    {
        //================================================================================
        // 변수
        //================================================================================

        [SerializeField]
        [Label("따라갈 대상 Transform 직접 참조")]
        private bool _useTransform = true;
        [SerializeField, ShowIf("_useTransform")]
        [Label("따라갈 대상 ObjectFollowController")]
        private ObjectFollowController _followController;
        [SerializeField, HideIf("_useTransform")]
        [Label("따라갈 대상 GameObject 이름")]
        private string _followerName;

        private ObjectFollower _follower;

        //================================================================================
        // MonoBehaviour API
        //================================================================================
        #region MonoBehaviour API

        private void Awake()
        {
            // Cached in Awake for Start; RequireComponent keeps an ObjectFollower on this object.
            _follower = GetComponent<ObjectFollower>();
        }

        private void Start()
        {
            if (!_useTransform)
            {
                // Only active objects are found; with no match, the serialized _followController
                // is kept, and a found object without that component sets it to null.
                var followerGameObject = GameObject.Find(_followerName);

                if (followerGameObject)
                {
                    _followController = followerGameObject.GetComponent<ObjectFollowController>();
                }
            }

            // AddFollower moves the follower to the oldest recorded controller position and
            // inserts it just ahead of the trailing virtual follower; adding the same follower
            // again only logs a warning.
            _followController.AddFollower(_follower);
        }

        #endregion
    }
}
